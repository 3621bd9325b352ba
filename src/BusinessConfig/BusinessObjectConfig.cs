/*
 * Holds one business object's table mapping, filled by ConfigCenter. Finds columns and procedures
 * in it by linear search, returning the first match or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// How one business object class is stored: its table, its columns and its procedures.
    /// </summary>
    public class BusinessObjectConfig
    {
        public string Name = string.Empty;
        public string Table = string.Empty;
        public bool IsDataProtection;
        public bool UsesDataEncryption;
        public List<MappedColumn> Columns = new List<MappedColumn>();
        public List<SimpleProcedure> Procedures = new List<SimpleProcedure>();

        public IEnumerable<MappedColumn> MappedColumns
        {
            get { return Columns; }
        }

        public MappedColumn FindColumn(string property)
        {
            // Matches the property name ignoring case, so "code" finds Property "Code".
            return Columns.FirstOrDefault(c => string.Equals(c.Property, property, StringComparison.OrdinalIgnoreCase));
        }

        public MappedColumn FindLowercaseColumn(string lowerProperty)
        {
            // Only the column's property is lowered, so "code" finds "Code" but "Code" finds
            // nothing; callers must pass lowercase.
            return Columns.FirstOrDefault(c => c.Property.ToLower() == lowerProperty);
        }

        public MappedColumn FindColumnByName(string column)
        {
            return Columns.FirstOrDefault(c => string.Equals(c.Name, column, StringComparison.OrdinalIgnoreCase));
        }

        public MappedColumn PrimaryKeyColumn
        {
            // First column flagged as primary key; null when none is.
            get { return Columns.FirstOrDefault(c => c.IsPrimaryKey); }
        }

        public string GetGuidColumnName()
        {
            // The column mapped to the property Guid, matched ignoring case; null when there is
            // none.
            MappedColumn col = FindColumn("Guid");
            return col != null ? col.Name : null;
        }

        public SimpleProcedure FindProcedure(string type, string field)
        {
            // Type must match exactly, including case; a null field matches any procedure,
            // otherwise Field matches ignoring case.
            return Procedures.FirstOrDefault(p => p.Type == type && (field == null || string.Equals(p.Field, field, StringComparison.OrdinalIgnoreCase)));
        }
    }
}
