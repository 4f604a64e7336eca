/*
 * Writes product brands and reads brands and companies, each method running one stored procedure
 * and copying the returned rows into model objects. CreateBrand sends a brand's fields and returns
 * the procedure's scalar as an int. The Get methods fill a DataTable through SqlDataAdapter and
 * map columns by name, so a renamed or missing column throws ArgumentException during mapping.
 * Image paths are built by prefixing the stored file name with the FilesURL40 app setting and a
 * fixed folder. Every method takes its own connection from OpenConnection and returns it through
 * CloseConnection in finally.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using Models;

namespace DataLayer
{
    public class ProductBrands : BaseClass
    {
        public ProductBrands()
        {

        }
        /// <summary>
        /// BrandName is trimmed before sending, so '  Blue  ' becomes 'Blue'. BrandName must
        /// therefore not be null, or Trim throws NullReferenceException; the other fields are sent
        /// untouched.
        /// </summary>
        public int CreateBrand(ProductBrand ProductBrands)
        {
            int Result = 0;
            var Conn = OpenConnection();
            try
            {
                var command = Conn.CreateCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "[dbo].[CreateBrand]";
                command.Parameters.Add(new SqlParameter("BrandName", ProductBrands.BrandName.Trim()));
                command.Parameters.Add(new SqlParameter("@BrandDescription", ProductBrands.BrandDescription));
                command.Parameters.Add(new SqlParameter("@IsActive", ProductBrands.IsActive));
                // IsUpdate is passed through as-is; this method has no separate update path of its
                // own.
                command.Parameters.Add(new SqlParameter("@IsUpdate", ProductBrands.IsUpdate));
                command.Parameters.Add(new SqlParameter("@Image", ProductBrands.ImageName));
                command.Parameters.Add(new SqlParameter("@BrandEmailId", ProductBrands.BrandEmailId));
                // Convert.ToInt32 turns a null scalar, meaning no row was selected, into 0. The
                // caller therefore sees 0 whenever the procedure returns nothing.
                Result = Convert.ToInt32(command.ExecuteScalar());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CloseConnection(Conn);
            }
            return Result;
        }

        /// <summary>
        /// One page of the brands: PageIndex (from 1) and PageSize are passed to GetBrands.
        /// </summary>
        public List<GetProductBrand> GetProductBrands(int PageIndex, int PageSize)
        {
            DataTable dtBrands = new DataTable();
            List<GetProductBrand> lstGetProductBrand = new List<GetProductBrand>();
            var Conn = OpenConnection();
            try
            {
                var command = Conn.CreateCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "[dbo].[GetBrands]";
                // PageIndex and PageSize reach GetBrands unchanged; no range check happens here,
                // so 0 or negative values are passed on as given.
                command.Parameters.Add(new SqlParameter("PageIndex", PageIndex));
                command.Parameters.Add(new SqlParameter("PageSize", PageSize));
                using (var result = new SqlDataAdapter(command))
                {
                    result.Fill(dtBrands);
                    // When the page is empty the loop is skipped and an empty list, not null, is
                    // returned.
                    if (dtBrands.Rows.Count > 0)
                    {
                        // Each row becomes one GetProductBrand. Text columns that are DBNull come
                        // out as empty strings through ToString, but IsActive and BrandId must be
                        // non-null because Convert.ToBoolean and Convert.ToInt32 throw
                        // InvalidCastException on DBNull.
                        foreach (DataRow dr in dtBrands.Rows)
                        {
                            // ImagePath is null when ImageName is DBNull; otherwise it is
                            // FilesURL40 + '/BrandImage/' + the name. For example, a setting of X
                            // and a name logo.png give X/BrandImage/logo.png, and a missing
                            // setting gives /BrandImage/logo.png because null concatenates as
                            // empty. ImageName itself becomes an empty string for DBNull.
                            GetProductBrand objGetProductBrand = new GetProductBrand()
                            {
                                BrandName = dr["Name"].ToString(),
                                BrandDescription = dr["Description"].ToString(),
                                IsActive = Convert.ToBoolean(dr["IsActive"]),
                                BrandId = Convert.ToInt32(dr["BrandId"]),
                                ImagePath = dr["ImageName"] != DBNull.Value ? ConfigurationManager.AppSettings["FilesURL40"] + "/BrandImage/" + dr["ImageName"].ToString() : null,
                                ImageName = dr["ImageName"].ToString(),
                                BrandEmailId = dr["BrandEmailId"].ToString()
                            };
                            lstGetProductBrand.Add(objGetProductBrand);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CloseConnection(Conn);
            }
            return lstGetProductBrand;
        }

        /// <summary>
        /// Same row mapping as GetProductBrands, but the rows come from GetBrandsList given
        /// BrandName, with no paging parameters. No rows give an empty list.
        /// </summary>
        public List<GetProductBrand> GetProductBrandList(string BrandName)
        {
            DataTable dtBrands = new DataTable();
            List<GetProductBrand> lstGetProductBrand = new List<GetProductBrand>();
            var Conn = OpenConnection();
            try
            {
                var command = Conn.CreateCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "[dbo].[GetBrandsList]";
                command.Parameters.Add(new SqlParameter("BrandName", BrandName));
                using (var result = new SqlDataAdapter(command))
                {
                    result.Fill(dtBrands);
                    if (dtBrands.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtBrands.Rows)
                        {
                            GetProductBrand objGetProductBrand = new GetProductBrand()
                            {
                                BrandName = dr["Name"].ToString(),
                                BrandDescription = dr["Description"].ToString(),
                                IsActive = Convert.ToBoolean(dr["IsActive"]),
                                BrandId = Convert.ToInt32(dr["BrandId"]),
                                ImagePath = dr["ImageName"] != DBNull.Value ? ConfigurationManager.AppSettings["FilesURL40"] + "/BrandImage/" + dr["ImageName"].ToString() : null,
                                ImageName = dr["ImageName"].ToString(),
                                BrandEmailId = dr["BrandEmailId"].ToString()
                            };
                            lstGetProductBrand.Add(objGetProductBrand);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CloseConnection(Conn);
            }
            return lstGetProductBrand;
        }


        /// <summary>
        /// Maps GetCompany rows for CompanyName into GetCompanyList objects, reusing the dtBrands
        /// name for the company table. isWebShopActive is kept as the column's string form, and
        /// CustomerID must be non-null for Convert.ToInt32.
        /// </summary>
        public List<GetCompanyList> GetCompanyList(string CompanyName)
        {
            DataTable dtBrands = new DataTable();
            List<GetCompanyList> lstGetCompanyList = new List<GetCompanyList>();
            var Conn = OpenConnection();
            try
            {
                var command = Conn.CreateCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "[dbo].[GetCompany]";
                command.Parameters.Add(new SqlParameter("CompanyName", CompanyName));
                using (var result = new SqlDataAdapter(command))
                {
                    result.Fill(dtBrands);
                    if (dtBrands.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtBrands.Rows)
                        {
                            // Company images sit under /CustomerImages/ beneath FilesURL40, with
                            // the brand rule for nulls: a DBNull ImageName gives a null ImagePath
                            // and an empty ImageName.
                            GetCompanyList objGetCompanyList = new GetCompanyList()
                            {
                                CompanyName = dr["CompanyName"].ToString(),
                                Name = dr["Name"].ToString(),
                                CustomerID = Convert.ToInt32(dr["CustomerID"]),
                                ContactPerson = dr["ContactPerson"].ToString(),
                                ContactNumber = dr["ContactNumber"].ToString(),
                                ContactEmail = dr["ContactEmail"].ToString(),
                                RegistrationNumber = dr["RegistrationNumber"].ToString(),
                                DomainName = dr["DomainName"].ToString(),
                                isWebShopActive = dr["isWebShopActive"].ToString(),
                                SalesEmail = dr["SalesEmail"].ToString(),
                                SupportEmail = dr["SupportEmail"].ToString(),
                                Website = dr["Website"].ToString(),
                                ImagePath = dr["ImageName"] != DBNull.Value ? ConfigurationManager.AppSettings["FilesURL40"] + "/CustomerImages/" + dr["ImageName"].ToString() : null,
                                ImageName = dr["ImageName"].ToString()
                            };
                            lstGetCompanyList.Add(objGetCompanyList);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CloseConnection(Conn);
            }
            return lstGetCompanyList;
        }

        /// <summary>
        /// Returns one brand by BrandId. When no row comes back, the caller gets a new
        /// GetProductBrand with default property values, never null.
        /// </summary>
        public GetProductBrand GetProductBrand(int Id)
        {
            DataTable dtBrands = new DataTable();
            GetProductBrand objGetProductBrand = new GetProductBrand();
            var Conn = OpenConnection();
            try
            {
                var command = Conn.CreateCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "[dbo].[GetBrand]";
                command.Parameters.Add(new SqlParameter("BrandId", Id));
                using (var result = new SqlDataAdapter(command))
                {
                    result.Fill(dtBrands);
                    if (dtBrands.Rows.Count > 0)
                    {
                        // Every returned row overwrites the same object, so if GetBrand returns
                        // several rows the caller sees the last row's values.
                        foreach (DataRow dr in dtBrands.Rows)
                        {
                            objGetProductBrand.BrandName = dr["Name"].ToString();
                            objGetProductBrand.BrandDescription = dr["Description"].ToString();
                            objGetProductBrand.IsActive = Convert.ToBoolean(dr["IsActive"]);
                            objGetProductBrand.BrandId = Convert.ToInt32(dr["BrandId"]);
                            // Same ImagePath rule as the list methods: null for DBNull, otherwise
                            // the setting plus /BrandImage/ plus the name.
                            objGetProductBrand.ImagePath = dr["ImageName"] != DBNull.Value ? ConfigurationManager.AppSettings["FilesURL40"] + "/BrandImage/" + dr["ImageName"].ToString() : null;
                            objGetProductBrand.ImageName = dr["ImageName"].ToString();
                            objGetProductBrand.BrandEmailId = dr["BrandEmailId"].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CloseConnection(Conn);
            }
            return objGetProductBrand;
        }

        /// <summary>
        /// Lists per-brand totals from GetBrandCount for the given UserId, CustomerId and
        /// CampignID; the BrandCount column becomes TotalProducts.
        /// </summary>
        public List<BrandCount> GetBrandCount(int UserId, int CustomerId, int CampignID)
        {
            DataTable dtBrands = new DataTable();
            List<BrandCount> lstGetProductBrand = new List<BrandCount>();
            var Conn = OpenConnection();
            try
            {
                var command = Conn.CreateCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "[dbo].[GetBrandCount]";
                command.Parameters.Add(new SqlParameter("UserId", UserId));
                command.Parameters.Add(new SqlParameter("CustomerId", CustomerId));
                command.Parameters.Add(new SqlParameter("CampignID", CampignID));
                using (var result = new SqlDataAdapter(command))
                {
                    result.Fill(dtBrands);
                    if (dtBrands.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtBrands.Rows)
                        {
                            // BrandCount and BrandId must be non-null because Convert.ToInt32
                            // throws on DBNull; an empty result gives an empty list.
                            BrandCount objGetProductBrand = new BrandCount()
                            {
                                BrandName = dr["Name"].ToString(),
                                TotalProducts = Convert.ToInt32(dr["BrandCount"]),
                                BrandId = Convert.ToInt32(dr["BrandId"]),
                            };
                            lstGetProductBrand.Add(objGetProductBrand);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CloseConnection(Conn);
            }
            return lstGetProductBrand;
        }
    }
}
