/*
 * Measures how many non-deleted products share the same value in one of four picture columns of
 * the Product table, the column being chosen by the constructor. Load runs the blocking path,
 * which first counts the duplicated values and then fills _table in one of two ways. Fewer than
 * 500 duplicated values give a product count per full lowercase value and set _allFilesLoaded. A
 * count of 500 or more, or a null count, gives product counts per one- and two-character lowercase
 * prefix. Every query is written for strPicture and rewritten by text replacement, and any
 * exception is caught and recorded in _error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Threading.Tasks;

using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.BusinessLayer
{
    public partial class BusinessCore // nested
    {
        private partial class ProductPictureAmbiguityInfo
        {

            /// <summary>
            /// Column name substituted for every "strPicture" in the SQL text; set by the
            /// constructor to one of four names.
            /// </summary>
            DBEngine _dbEngine;
            String _pictField;

            /// <summary>
            /// _loaded is set after a successful load, _error after any exception, and
            /// _allFilesLoaded only when _table holds full picture values rather than prefixes.
            /// </summary>
            Boolean _loaded = false;
            Boolean _error = false;
            Boolean _allFilesLoaded = false;

            /// <summary>
            /// Lowercase key to product count; the keys are either whole picture values or one- and
            /// two-character prefixes, depending on which branch ran.
            /// </summary>
            Dictionary<String, Int32> _table = new Dictionary<String, Int32>();
            /// <summary>
            /// -1 until the count query returns, and it stays -1 when that query gives null.
            /// </summary>
            Int32 _allDuplicityCount = -1;

            public ProductPictureAmbiguityInfo(DBEngine dbEngine, BusinessCore.EnumProductPicture pictureType)
            {
                _dbEngine = dbEngine;
                // Any picture type outside the four handled cases throws NotImplementedException.
                switch (pictureType)
                {
                    case BusinessCore.EnumProductPicture.PICTURE: _pictField = "strPicture"; break;
                    case BusinessCore.EnumProductPicture.PICTUREID: _pictField = "strIDPicture"; break;
                    case BusinessCore.EnumProductPicture.THUMBNAIL: _pictField = "strThumbnail"; break;
                    case BusinessCore.EnumProductPicture.THUMBNAILID: _pictField = "strIDThumbnail"; break;
                    default: throw new NotImplementedException();
                }
            }

            public void Load()
            {
                // Runs the blocking load; the results are then read from the fields it sets.
                LoadSync();
            }

            private async Task LoadAsync()
            {
                try
                {
                    // The self-join with T1.intIDProduct < T2.intIDProduct pairs each product with
                    // every later one sharing the value, both non-deleted, so COUNT DISTINCT
                    // counts each duplicated value once. Example: one value on products 1, 2 and 3
                    // counts as 1.
                    string cmd = "select COUNT(DISTINCT T1.strPicture) from Product as T1 \n"
                                           + "     INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 \n"
                                           + "  INNER JOIN Product as T2 ON T1.strPicture = T2.strPicture and T1.intIDProduct < T2.intIDProduct  \n"
                                           + "     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 \n"
                                           + " WHERE  T1.strPicture IS NOT NULL ";

                    // Every occurrence of strPicture, including those in the joins and the WHERE
                    // clause, becomes the chosen column name.
                    object o = await _dbEngine.ExecuteScalarAsync(System.Data.CommandType.Text, cmd.Replace("strPicture", _pictField));
                    if (o != null)
                    {
                        _allDuplicityCount = Convert.ToInt32(o);
                        if (_allDuplicityCount == 0)
                        {
                            _loaded = true;
                        }
                        else if (_allDuplicityCount < 500)
                        {
                            // Below 500 duplicated values every value is loaded. The join uses !=
                            // instead of <, so every product in a group appears as T1 and the
                            // count is the full number of products using the value. Example:
                            // products 1, 2 and 3 give 3 here, while the < join would give 2
                            // because product 3 has no later partner.
                            cmd = "Select Lower(T1.strPicture), Count(DISTINCT T1.intIDProduct) \n"
                                               + "FROM Product as T1 INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 \n"
                                               + "  INNER JOIN Product as T2 ON T1.strPicture = T2.strPicture and T1.intIDProduct != T2.intIDProduct  \n"
                                               + "     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 \n"
                                               + " WHERE  T1.strPicture IS NOT NULL \n"
                                               + "GROUP BY Lower(T1.strPicture) ";

                            // _table.Add throws on a key already present; that exception, like any
                            // failure here, ends in the catch and sets _error.
                            using (SqlDataReader reader = await _dbEngine.ExecuteReaderWithTimeoutAsync(System.Data.CommandType.Text,
                                                                cmd.Replace("strPicture", _pictField), 10))
                            {
                                while (await reader.ReadAsync())
                                {
                                    string picture = reader.GetString(0);
                                    int used = reader.GetInt32(1);
                                    _table.Add(picture.ToLower(), used);
                                }
                            }
                            _loaded = true;
                            _allFilesLoaded = true;
                        }
                        else
                        {
                            // From 500 duplicated values on, only prefix counts are loaded: UNION
                            // ALL joins one query per one-character prefix and one per
                            // two-character prefix, the second skipping values shorter than two
                            // characters. Because this join keeps <, the product with the highest
                            // ID in each group is not counted. Example: products 1, 2 and 3
                            // sharing abc.jpg add 2 under key a and 2 under key ab.
                            cmd = "Select Lower(Left(T1.strPicture,1)), Count(DISTINCT T1.intIDProduct) \n"
                                               + "FROM Product as T1 INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 \n"
                                               + "  INNER JOIN Product as T2 ON T1.strPicture = T2.strPicture and T1.intIDProduct < T2.intIDProduct  \n"
                                               + "     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 \n"
                                               + " WHERE  T1.strPicture IS NOT NULL \n"
                                               + "GROUP BY Lower(Left(T1.strPicture,1)) UNION ALL  \n"
                                               + "Select Lower(Left(T1.strPicture,2)), Count(DISTINCT T1.intIDProduct) \n"
                                               + "FROM Product as T1 INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 \n"
                                               + "  INNER JOIN Product as T2 ON T1.strPicture = T2.strPicture and T1.intIDProduct < T2.intIDProduct  \n"
                                               + "     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 \n"
                                               + " WHERE  T1.strPicture IS NOT NULL and LEN(T1.strPicture)>1\n"
                                               + "GROUP BY Lower(Left(T1.strPicture,2)) ";

                            using (SqlDataReader reader = await _dbEngine.ExecuteReaderWithTimeoutAsync(System.Data.CommandType.Text,
                                                                cmd.Replace("strPicture", _pictField), 10))
                            {
                                while (await reader.ReadAsync())
                                {
                                    string prefix = reader.GetString(0);
                                    int used = reader.GetInt32(1);
                                    _table.Add(prefix.ToLower(), used);
                                }
                            }

                            // _allFilesLoaded stays false, so _table holds only prefix counts.
                            _loaded = true;
                        }
                    }
                    else
                    {
                        // A null count falls back to the same prefix queries, leaving
                        // _allDuplicityCount at -1.
                        cmd = "Select Lower(Left(T1.strPicture,1)), Count(DISTINCT T1.intIDProduct) \n"
                                          + "FROM Product as T1 INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 \n"
                                          + "  INNER JOIN Product as T2 ON T1.strPicture = T2.strPicture and T1.intIDProduct < T2.intIDProduct  \n"
                                          + "     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 \n"
                                          + " WHERE  T1.strPicture IS NOT NULL \n"
                                          + "GROUP BY Lower(Left(T1.strPicture,1)) UNION ALL  \n"
                                          + "Select Lower(Left(T1.strPicture,2)), Count(DISTINCT T1.intIDProduct) \n"
                                          + "FROM Product as T1 INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 \n"
                                          + "  INNER JOIN Product as T2 ON T1.strPicture = T2.strPicture and T1.intIDProduct < T2.intIDProduct  \n"
                                          + "     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 \n"
                                          + " WHERE  T1.strPicture IS NOT NULL and LEN(T1.strPicture)>1\n"
                                          + "GROUP BY Lower(Left(T1.strPicture,2)) ";

                        using (SqlDataReader reader = await _dbEngine.ExecuteReaderWithTimeoutAsync(System.Data.CommandType.Text,
                                                            cmd.Replace("strPicture", _pictField), 10))
                        {
                            while (await reader.ReadAsync())
                            {
                                string prefix = reader.GetString(0);
                                int used = reader.GetInt32(1);
                                _table.Add(prefix.ToLower(), used);
                            }
                        }

                        _loaded = true;
                    }
                }
                catch (Exception)
                {
                    // _loaded stays false, and _table may keep the rows read before the failure.
                    _error = true;
                }
            }

            /// <summary>
            /// Same steps and SQL as LoadAsync with blocking database calls; this is the path Load
            /// runs.
            /// </summary>
            private void LoadSync()
            {
                try
                {
                    string cmd = "select COUNT(DISTINCT T1.strPicture) from Product as T1 \n"
                                   + "     INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 \n"
                                   + "  INNER JOIN Product as T2 ON T1.strPicture = T2.strPicture and T1.intIDProduct < T2.intIDProduct  \n"
                                   + "     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 \n"
                                   + " WHERE  T1.strPicture IS NOT NULL ";

                    object o = _dbEngine.ExecuteScalar(System.Data.CommandType.Text, cmd.Replace("strPicture", _pictField));
                    if (o != null)
                    {
                        // A value Convert.ToInt32 cannot handle throws here and lands in the catch
                        // below.
                        _allDuplicityCount = Convert.ToInt32(o);
                        if (_allDuplicityCount == 0)
                        {
                            // No value is shared by two products, so _table stays empty and only
                            // _loaded is set.
                            _loaded = true;
                        }
                        else if (_allDuplicityCount < 500)
                        {
                            cmd = "Select Lower(T1.strPicture), Count(DISTINCT T1.intIDProduct) \n"
                                       + "FROM Product as T1 INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 \n"
                                       + "  INNER JOIN Product as T2 ON T1.strPicture = T2.strPicture and T1.intIDProduct != T2.intIDProduct  \n"
                                       + "     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 \n"
                                       + " WHERE  T1.strPicture IS NOT NULL \n"
                                       + "GROUP BY Lower(T1.strPicture) ";

                            using (SqlDataReader reader = _dbEngine.ExecuteReaderWithTimeout(System.Data.CommandType.Text,
                                                                cmd.Replace("strPicture", _pictField), 10))
                            {
                                while (reader.Read())
                                {
                                    string picture = reader.GetString(0);
                                    int used = reader.GetInt32(1);
                                    _table.Add(picture.ToLower(), used);
                                }
                            }

                            // The reader's using block has closed by now, so _loaded becomes true
                            // only after every row was read.
                            _loaded = true;
                            _allFilesLoaded = true;
                        }
                        else
                        {
                            cmd = "Select Lower(Left(T1.strPicture,1)), Count(DISTINCT T1.intIDProduct) \n"
                                       + "FROM Product as T1 INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 \n"
                                       + "  INNER JOIN Product as T2 ON T1.strPicture = T2.strPicture and T1.intIDProduct < T2.intIDProduct  \n"
                                       + "     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 \n"
                                       + " WHERE  T1.strPicture IS NOT NULL \n"
                                       + "GROUP BY Lower(Left(T1.strPicture,1)) UNION ALL  \n"
                                       + "Select Lower(Left(T1.strPicture,2)), Count(DISTINCT T1.intIDProduct) \n"
                                       + "FROM Product as T1 INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 \n"
                                       + "  INNER JOIN Product as T2 ON T1.strPicture = T2.strPicture and T1.intIDProduct < T2.intIDProduct  \n"
                                       + "     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 \n"
                                       + " WHERE  T1.strPicture IS NOT NULL and LEN(T1.strPicture)>1\n"
                                       + "GROUP BY Lower(Left(T1.strPicture,2)) ";

                            using (SqlDataReader reader = _dbEngine.ExecuteReaderWithTimeout(System.Data.CommandType.Text,
                                                                cmd.Replace("strPicture", _pictField), 10))
                            {
                                while (reader.Read())
                                {
                                    string prefix = reader.GetString(0);
                                    int used = reader.GetInt32(1);
                                    _table.Add(prefix.ToLower(), used);
                                }
                            }

                            _loaded = true;
                        }
                    }
                    else
                    {
                        // Reached when the count query returns no value; prefix counts are still
                        // loaded while _allDuplicityCount stays -1.
                        cmd = "Select Lower(Left(T1.strPicture,1)), Count(DISTINCT T1.intIDProduct) \n"
                                     + "FROM Product as T1 INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 \n"
                                     + "  INNER JOIN Product as T2 ON T1.strPicture = T2.strPicture and T1.intIDProduct < T2.intIDProduct  \n"
                                     + "     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 \n"
                                     + " WHERE  T1.strPicture IS NOT NULL \n"
                                     + "GROUP BY Lower(Left(T1.strPicture,1)) UNION ALL  \n"
                                     + "Select Lower(Left(T1.strPicture,2)), Count(DISTINCT T1.intIDProduct) \n"
                                     + "FROM Product as T1 INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 \n"
                                     + "  INNER JOIN Product as T2 ON T1.strPicture = T2.strPicture and T1.intIDProduct < T2.intIDProduct  \n"
                                     + "     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 \n"
                                     + " WHERE  T1.strPicture IS NOT NULL and LEN(T1.strPicture)>1\n"
                                     + "GROUP BY Lower(Left(T1.strPicture,2)) ";

                        using (SqlDataReader reader = _dbEngine.ExecuteReaderWithTimeout(System.Data.CommandType.Text,
                                                            cmd.Replace("strPicture", _pictField), 10))
                        {
                            while (reader.Read())
                            {
                                string prefix = reader.GetString(0);
                                int used = reader.GetInt32(1);
                                _table.Add(prefix.ToLower(), used);
                            }
                        }

                        _loaded = true;
                    }
                }
                catch (Exception)
                {
                    // No exception leaves the method; a failed load is visible only through
                    // _error.
                    _error = true;
                }
            }
        }
    }
}
