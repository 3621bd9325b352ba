/*
 * Loads the BusinessConfig XML once, in the constructor, into three case-insensitive maps of
 * objects, queries and constraints, keyed by name. Only the root's direct Object, Query and
 * Constraint children are read, and each object's Column and Procedure children. Nothing changes
 * the maps afterwards, and the getters return null for unknown names.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// The BusinessConfig: objects, named queries and constraints, read from the BusinessConfig XML file.
    /// </summary>
    public class ConfigCenter
    {
        /// <summary>
        /// Keyed by Name ignoring case; filled only by the constructor.
        /// </summary>
        private readonly Dictionary<string, BusinessObjectConfig> _Objects = new Dictionary<string, BusinessObjectConfig>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, QueryConfig> _Queries = new Dictionary<string, QueryConfig>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, ConstraintDef> _Constraints = new Dictionary<string, ConstraintDef>(StringComparer.OrdinalIgnoreCase);

        public ConfigCenter(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            // Load throws for a missing or malformed file, so no half-built config exists.
            doc.Load(fileName);
            foreach (XmlElement e in doc.DocumentElement.SelectNodes("Object"))
            {
                // Missing attributes read as empty strings; flags are set only by the exact text
                // "true", so "True" or "1" mean false.
                BusinessObjectConfig o = new BusinessObjectConfig
                {
                    Name = e.GetAttribute("Name"),
                    Table = e.GetAttribute("Table"),
                    IsDataProtection = e.GetAttribute("DataProtection") == "true",
                    UsesDataEncryption = e.GetAttribute("DataEncryption") == "true"
                };
                // LName keeps a lowercase copy of the column name; IsNullableKey is not read from
                // the file and stays false.
                foreach (XmlElement c in e.SelectNodes("Column"))
                    o.Columns.Add(new MappedColumn
                    {
                        Name = c.GetAttribute("Name"),
                        LName = c.GetAttribute("Name").ToLower(),
                        Property = c.GetAttribute("Property"),
                        IsPrimaryKey = c.GetAttribute("PrimaryKey") == "true",
                        IsIdentity = c.GetAttribute("Identity") == "true",
                        IsWrittenByDatabase = c.GetAttribute("WrittenByDatabase") == "true",
                        IsOptional = c.GetAttribute("Optional") == "true",
                        Required = c.GetAttribute("Required") == "true",
                        AssocPropertyByForeignKey = c.GetAttribute("AssocProperty")
                    });
                foreach (XmlElement p in e.SelectNodes("Procedure"))
                    o.Procedures.Add(new SimpleProcedure { Type = p.GetAttribute("Type"), Field = p.GetAttribute("Field"), SqlName = p.GetAttribute("SqlName") });
                // Names that differ only in case collide, and Add then throws ArgumentException,
                // ending the load; the same holds for queries and constraints.
                _Objects.Add(o.Name, o);
            }
            foreach (XmlElement e in doc.DocumentElement.SelectNodes("Query"))
            {
                QueryConfig q = new QueryConfig
                {
                    Name = e.GetAttribute("Name"),
                    ObjectName = e.GetAttribute("Object"),
                    Sql = e.GetAttribute("Sql"),
                    OwnerColumn = e.GetAttribute("OwnerColumn"),
                    OrderBy = e.GetAttribute("OrderBy")
                };
                _Queries.Add(q.Name, q);
            }
            foreach (XmlElement e in doc.DocumentElement.SelectNodes("Constraint"))
            {
                ConstraintDef c = new ConstraintDef { Name = e.GetAttribute("Name"), Column = e.GetAttribute("Column"), ConstraintType = e.GetAttribute("Type") };
                _Constraints.Add(c.Name, c);
            }
        }

        /// <summary>
        /// The config of a class, or of the nearest base class that has one; null when none has.
        /// </summary>
        public BusinessObjectConfig GetObjectConfig(Type type)
        {
            // Walks up the base types by simple class name, ignoring namespace. For example, a
            // class Order deriving from Document, with only Document configured, gets Document's
            // config.
            for (Type t = type; t != null; t = t.BaseType)
            {
                BusinessObjectConfig res;
                if (_Objects.TryGetValue(t.Name, out res)) return res;
            }
            return null;
        }

        public QueryConfig GetQuery(string name)
        {
            QueryConfig res;
            // Leaves null when the name is missing; BasicCollection turns that into
            // EConfigMissing.
            _Queries.TryGetValue(name, out res);
            return res;
        }

        public ConstraintDef GetConstraint(string name)
        {
            ConstraintDef res;
            _Constraints.TryGetValue(name, out res);
            return res;
        }
    }
}
