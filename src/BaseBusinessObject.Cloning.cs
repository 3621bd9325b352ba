using System;
using System.Linq;
using System.Reflection;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Copying an object's values into another object.
	/// </summary>
	public partial class BaseBusinessObject
	{
		/// <summary>
		/// Copies the values of the public settable properties of simple types (numbers, texts, flags, dates, enums)
		/// into the same properties of target, through their setters. Keys, Guids, referenced objects and
		/// collections are not copied; derived classes copy their inner objects themselves.
		/// </summary>
		/// <param name="omitFields">properties not to copy: "Name" for any class, "Class.Name" for one class</param>
		/// <returns>target</returns>
		public virtual BaseBusinessObject CloneItem(BaseBusinessObject target, string[] omitFields)
		{
			foreach (PropertyInfo p in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				if (!p.CanRead || p.GetSetMethod() == null || p.GetIndexParameters().Length > 0 || !IsSimpleType(p.PropertyType))
					continue;
				if (omitFields != null && omitFields.Any(f => string.Equals(f, p.Name, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(f, p.DeclaringType.Name + "." + p.Name, StringComparison.OrdinalIgnoreCase)))
					continue;
				PropertyInfo t = GetPropertyInfo(target, p.Name);
				if (t != null && t.PropertyType == p.PropertyType && t.GetSetMethod() != null)
					t.SetValue(target, p.GetValue(this, null), null);
			}
			return target;
		}

		public BaseBusinessObject CloneItem(BaseBusinessObject target)
		{
			return CloneItem(target, null);
		}

		private static bool IsSimpleType(Type type)
		{
			type = Nullable.GetUnderlyingType(type) ?? type;
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
				|| type == typeof(DateTime) || type == typeof(TimeSpan);
		}
	}
}
