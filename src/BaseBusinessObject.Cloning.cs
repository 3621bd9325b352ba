using System;
using System.Reflection;
using System.Threading.Tasks;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Copying the stored values of an object into another object of the same kind.
	/// </summary>
	public partial class BaseBusinessObject
	{
		public BaseBusinessObject CloneItem(BaseBusinessObject target)
		{
			return CloneItem(target, null);
		}

		/// <summary>
		/// Copies the attribute values into the target, through its properties where it has them, so that the
		/// target tracks the change. Keys and links (fields named ID...) and the omitted fields are not copied:
		/// the target keeps its own identity and its own owner. Returns the target.
		/// </summary>
		public virtual BaseBusinessObject CloneItem(BaseBusinessObject target, string[] omitFields)
		{
			CheckAttributes();
			target.CheckAttributes();
			foreach (FieldInfo f in Attributes.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.Name.StartsWith("ID", StringComparison.Ordinal)
					|| (omitFields != null && Array.IndexOf(omitFields, f.Name) >= 0))
					continue;
				FieldInfo targetField = target.Attributes.GetType().GetField(f.Name, BindingFlags.Instance | BindingFlags.Public);
				if (targetField == null || targetField.FieldType != f.FieldType)
					continue;
				object value = f.GetValue(Attributes);
				if (Equals(targetField.GetValue(target.Attributes), value))
					continue;
				PropertyInfo p = target.GetPropertyInfo(f.Name);
				if (p != null && p.CanWrite && p.GetSetMethod() != null && p.PropertyType == f.FieldType)
					p.SetValue(target, value, null);
				else
				{
					targetField.SetValue(target.Attributes, value);
					if (target._SaveState == EnumSaveState.UNCHANGED)
						target._SaveState = EnumSaveState.UPDATED;
				}
			}
			return target;
		}

		public virtual Task CloneItemAsync(BaseBusinessObject target, string[] omitFields)
		{
			CloneItem(target, omitFields);
			return Task.FromResult(0);
		}
	}
}
