using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Quaretix.InShop.BusinessLayer
{
	using Exceptions = Quaretix.InShop.Misc.Exceptions;

	/// <summary>
	/// Loading by the Guid column and asynchronous loading by the key.
	/// </summary>
	public partial class BaseBusinessObject
	{
		/// <summary>
		/// Loads the object with the Guid; throws EdbItmNotExists when there is none.
		/// </summary>
		protected void LoadByGuid(Guid guid)
		{
			string column = GetGuidColumnName();
			if (column == null)
				throw new Exceptions.EConfigMissing("Missing definition of Guid column of " + GetType().Name);
			Load("*", new[] { column }, new object[] { guid });
		}

		/// <summary>
		/// Loads the object with the key; throws EdbItmNotExists when there is none.
		/// </summary>
		protected async Task LoadByPrimaryKeyAsync(long PrimaryKey)
		{
			BusinessConfig.BusinessObjectConfig config = GetConfigOrThrow();
			string sql = "SELECT * FROM " + config.Table + " WHERE " + GetPrimaryKeyLabel() + " = @k0";
			MicroCore.DataList rows = await Get_Module().ReadListAsync(CommandType.Text, sql, new[] { new SqlParameter("@k0", PrimaryKey) }, config.Name);
			if (rows.Count == 0)
				throw new Exceptions.EdbItmNotExists(string.Format("{0} not found: {1}", GetType().Name, sql));
			AssignDataFromMicroCore(new MicroCore.BaseData { Data = rows[0], Attributes = Attributes });
			_PrevValues.Clear();
		}
	}
}
