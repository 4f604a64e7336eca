/*
 * Reads and writes campaign, reward-point, campaign-product, price-range and banner data through
 * SQL Server stored procedures. Every method follows one pattern: it gets a connection from the
 * inherited OpenConnection and builds a stored-procedure command. It then either converts the
 * first scalar to an int or fills a DataTable or DataSet and maps each row into model objects, and
 * CloseConnection runs in a finally block. The campaign-id overload of GetCampaignProductList is
 * the deepest path: it loads twelve named result sets, ProcessDataSet groups them per campaign,
 * and ProcessProductBlockDataRows derives stock, flags and VAT-inclusive prices for each product.
 */
#region Using directives
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System;
using System.Linq;
using Models;
using System.Threading.Tasks;
#endregion
namespace DataLayer
{
    /// <summary>
    /// The class declares no fields, and each method opens and closes its own connection, so the
    /// methods share no state and can be called in any order. Model values are passed to the
    /// procedure parameters unchanged; this class does no checking or conversion of them first.
    /// </summary>
    public class CampaignBO:BaseClass
    {
        public CampaignBO()
        { }
        /// <summary>
        /// Sends the campaign fields to AddCampaign and returns the first column of the first row
        /// the procedure selects, converted to int. If the procedure selects no row,
        /// ExecuteScalarAsync yields null and Convert.ToInt32 turns that into 0. A NULL cell comes
        /// back as DBNull, which Convert.ToInt32 rejects with InvalidCastException.
        /// </summary>
        public async Task<int> CreateCampaign(Campaign ObjCampaign)
        {
            // The connection is opened before the try block, so if opening fails there is nothing
            // for the finally block to close and the exception goes straight to the caller.
            SqlConnection conn = OpenConnection();
            int Result = 0;
            try
            {
                SqlCommand cmd = conn.CreateCommand();
                // With CommandType.StoredProcedure, CommandText is taken as a procedure name and
                // the parameters below are bound by name. The spelling of each name string must
                // match the procedure's parameter, and the order of the Add calls does not matter.
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "[dbo].[AddCampaign]";

                // Each SqlParameter is built from its value alone, so the SQL type is inferred
                // from the CLR type of the model property, for example string to nvarchar and
                // decimal to decimal.
                cmd.Parameters.Add(new SqlParameter("CampaignName", ObjCampaign.CampaignName));
                cmd.Parameters.Add(new SqlParameter("CampaignDesc", ObjCampaign.CampaignDesc));
                cmd.Parameters.Add(new SqlParameter("validFrom", ObjCampaign.validFrom));
                cmd.Parameters.Add(new SqlParameter("validTo", ObjCampaign.validTo));
                cmd.Parameters.Add(new SqlParameter("IsActive", ObjCampaign.IsActive));
                cmd.Parameters.Add(new SqlParameter("CreatedBy", ObjCampaign.CreatedBy));
                cmd.Parameters.Add(new SqlParameter("Icon", ObjCampaign.Icon));
                cmd.Parameters.Add(new SqlParameter("UnitRate", ObjCampaign.UnitRate));
                cmd.Parameters.Add(new SqlParameter("ProductType", ObjCampaign.ProductType));
                cmd.Parameters.Add(new SqlParameter("Product", ObjCampaign.Product));
                cmd.Parameters.Add(new SqlParameter("CampaignPoint", ObjCampaign.CampaignPoint));
                cmd.Parameters.Add(new SqlParameter("Aprovel", ObjCampaign.Aprovel));

                // Only the first cell of the first result set is read; any further rows or result
                // sets the procedure produces are discarded.
                object Response = await cmd.ExecuteScalarAsync();
                // Convert.ToInt32 accepts any numeric scalar, so a decimal such as 7.0 becomes 7
                // and a bigint within int range converts directly. A value outside int range
                // throws OverflowException.
                Result = Convert.ToInt32(Response);

            }
            catch (Exception ex)
            {

                // The exception is rethrown to the caller, and the finally block below still
                // closes the connection before it leaves the method.
                throw ex;
            }
            finally
            {
                // Runs on success and on failure alike, so the connection never outlives the call.
                CloseConnection(conn);
            }
            return Result;
        }
        /// <summary>
        /// Same field set as CreateCampaign plus CampaignId, sent to UpdateCampaign. The scalar is
        /// reduced to a bool: 1 or any positive number gives true, while 0, a negative number or no
        /// row at all (null, which converts to 0) gives false.
        /// </summary>
        public async Task<bool> UpdateCampaign(Campaign ObjCampaign)
        {
            SqlConnection conn = OpenConnection();
            bool Result = false;
            try
            {
                SqlCommand cmd = conn.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "[dbo].[UpdateCampaign]";

                cmd.Parameters.Add(new SqlParameter("CampaignName", ObjCampaign.CampaignName));
                cmd.Parameters.Add(new SqlParameter("CampaignDesc", ObjCampaign.CampaignDesc));
                cmd.Parameters.Add(new SqlParameter("validFrom", ObjCampaign.validFrom));
                cmd.Parameters.Add(new SqlParameter("validTo", ObjCampaign.validTo));
                cmd.Parameters.Add(new SqlParameter("IsActive", ObjCampaign.IsActive));
                // CampaignId is the only parameter not sent by CreateCampaign; it tells the
                // procedure which row to change.
                cmd.Parameters.Add(new SqlParameter("CampaignId", ObjCampaign.CampaignId));
                cmd.Parameters.Add(new SqlParameter("CreatedBy", ObjCampaign.CreatedBy));
                cmd.Parameters.Add(new SqlParameter("Icon", ObjCampaign.Icon));
                cmd.Parameters.Add(new SqlParameter("UnitRate", ObjCampaign.UnitRate));
                cmd.Parameters.Add(new SqlParameter("ProductType", ObjCampaign.ProductType));
                cmd.Parameters.Add(new SqlParameter("Product", ObjCampaign.Product));
                cmd.Parameters.Add(new SqlParameter("CampaignPoint", ObjCampaign.CampaignPoint));
                cmd.Parameters.Add(new SqlParameter("Aprovel", ObjCampaign.Aprovel));

                object Response = await cmd.ExecuteScalarAsync();
                int Res = Convert.ToInt32(Response);
                // Only a strictly positive scalar counts as success; for example -1 and 0 both
                // return false.
                Result = (Res > 0);
            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                CloseConnection(conn);
            }
            return Result;
        }
        /// <summary>
        /// Returns one page of campaigns. PageSize, PageIndex and IsProductMap go to GetCampaigns
        /// unchanged, so their meaning, including whether PageIndex starts at 0 or 1, is decided by
        /// the procedure.
        /// </summary>
        public async Task<List<Campaign>> GetCampaigns(int PageSize, int PageIndex,bool IsProductMap)
        {
            SqlConnection conn = OpenConnection();
            // Despite its name this is a single DataTable, so Fill loads only the first result set
            // the procedure returns.
            DataTable ds = new DataTable();
            List<Campaign> List = new List<Campaign>();
            try
            {
                SqlCommand cmd = conn.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "[dbo].[GetCampaigns]";

                cmd.Parameters.Add(new SqlParameter("PageSize", PageSize));
                cmd.Parameters.Add(new SqlParameter("PageIndex", PageIndex));
                cmd.Parameters.Add(new SqlParameter("IsProductMap", IsProductMap));

                // The adapter reuses the already-open connection; Fill leaves a connection open if
                // it was open on entry, which is why CloseConnection is still needed in finally.
                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                {
                    da.Fill(ds);
                }

                // An empty result yields an empty list, never null.
                if (ds.Rows.Count > 0)
                {
                    for (int i = 0; i < ds.Rows.Count; i++)
                    {
                        // ValidFrom and ValidTo are kept as text through ToString, so their format
                        // follows the current culture. CampaignId falls back to 0 on NULL, and
                        // Icon becomes null on NULL. Otherwise Icon is the FilesURL40 app setting
                        // plus "/CampaignIcon/" plus the file name, so "a.png" gives the setting
                        // followed by "/CampaignIcon/a.png". UnitRate is unboxed directly, so that
                        // column must be non-null decimal, and Convert.ToBoolean or
                        // Convert.ToInt32 throw on NULL IsActive or CampaignPoint.
                        Campaign ObjCampaign = new Campaign
                        {
                            CampaignName = ds.Rows[i]["CampaignName"].ToString(),
                            CampaignDesc = ds.Rows[i]["CampaignDesc"].ToString(),
                            validFrom = ds.Rows[i]["ValidFrom"].ToString(),
                            validTo = ds.Rows[i]["ValidTo"].ToString(),
                            IsActive = Convert.ToBoolean(ds.Rows[i]["IsActive"]),
                            CampaignId = ds.Rows[i]["CampaignId"] == DBNull.Value ? 0 : Convert.ToInt32(ds.Rows[i]["CampaignId"]),
                            Icon = (ds.Rows[i]["Icon"] != DBNull.Value ? System.Configuration.ConfigurationManager.AppSettings["FilesURL40"] + "/CampaignIcon/" + ds.Rows[i]["Icon"].ToString() : null),
                            UnitRate = (decimal)ds.Rows[i]["UnitRate"],
                            ProductType = ds.Rows[i]["ProductType"].ToString(),
                            Product = ds.Rows[i]["Product"].ToString(),
                            CampaignPoint = Convert.ToInt32(ds.Rows[i]["CampaignPoint"]),
                            Aprovel = ds.Rows[i]["Aprovel"].ToString()
                        };
                        List.Add(ObjCampaign);
                    }
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                CloseConnection(conn);
            }
            return List;
        }
        /// <summary>
        /// Looks up one campaign through GetCampaignId but still returns a list: an unknown id
        /// gives an empty list, and a procedure returning several rows gives several entries.
        /// </summary>
        public async Task<List<Campaign>> GetCampaign(int Id)
        {
            SqlConnection conn = OpenConnection();
            DataTable ds = new DataTable();
            List<Campaign> List = new List<Campaign>();
            try
            {
                SqlCommand cmd = conn.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "[dbo].[GetCampaignId]";
                // The method argument Id is sent under the procedure parameter name CampaignId.
                cmd.Parameters.Add(new SqlParameter("CampaignId", Id));

                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                {
                    da.Fill(ds);
                }

                if (ds.Rows.Count > 0)
                {
                    for (int i = 0; i < ds.Rows.Count; i++)
                    {
                        // Uses the same column-to-property mapping as GetCampaigns, so both
                        // procedures must return the same column names and types.
                        Campaign ObjCampaign = new Campaign
                        {
                            CampaignName = ds.Rows[i]["CampaignName"].ToString(),
                            CampaignDesc = ds.Rows[i]["CampaignDesc"].ToString(),
                            validFrom = ds.Rows[i]["ValidFrom"].ToString(),
                            validTo = ds.Rows[i]["ValidTo"].ToString(),
                            IsActive = Convert.ToBoolean(ds.Rows[i]["IsActive"]),
                            CampaignId = ds.Rows[i]["CampaignId"] == DBNull.Value ? 0 : Convert.ToInt32(ds.Rows[i]["CampaignId"]),
                            Icon = (ds.Rows[i]["Icon"] != DBNull.Value ? System.Configuration.ConfigurationManager.AppSettings["FilesURL40"] + "/CampaignIcon/" + ds.Rows[i]["Icon"].ToString() : null),
                            UnitRate = (decimal)ds.Rows[i]["UnitRate"],
                            ProductType = ds.Rows[i]["ProductType"].ToString(),
                            Product = ds.Rows[i]["Product"].ToString(),
                            CampaignPoint = Convert.ToInt32(ds.Rows[i]["CampaignPoint"]),
                            Aprovel = ds.Rows[i]["Aprovel"].ToString()
                        };
                        List.Add(ObjCampaign);
                    }
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                CloseConnection(conn);
            }
            return List;
        }

        /// <summary>
        /// Sends one reward-point entry to AddRewards and returns the procedure's first scalar as
        /// an int, 0 when it selects no row. All ten fields come from the AddRewards object as they
        /// are.
        /// </summary>
        public async Task<int> AddRewardPoints(AddRewards ObjAddRewards)
        {
            int Result = 0;

            SqlConnection conn = OpenConnection();
            try
            {
                SqlCommand cmd = conn.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "[dbo].[AddRewards]";

                cmd.Parameters.Add(new SqlParameter("UserId", ObjAddRewards.UserId));
                cmd.Parameters.Add(new SqlParameter("RewardPoints", ObjAddRewards.RewardPoints));
                cmd.Parameters.Add(new SqlParameter("CampaignId", ObjAddRewards.CampaignId));
                cmd.Parameters.Add(new SqlParameter("ExpairyDate", ObjAddRewards.ExpairyDate));
                // The model property IsActive is passed under the parameter name Active, so the
                // names on each side differ.
                cmd.Parameters.Add(new SqlParameter("Active", ObjAddRewards.IsActive));
                cmd.Parameters.Add(new SqlParameter("Desc", ObjAddRewards.Desc));
                cmd.Parameters.Add(new SqlParameter("Action", ObjAddRewards.Action));
                cmd.Parameters.Add(new SqlParameter("IsPointAdd", ObjAddRewards.IsPointAdd));
                cmd.Parameters.Add(new SqlParameter("Email", ObjAddRewards.Email));
                cmd.Parameters.Add(new SqlParameter("UserName", ObjAddRewards.UserName));

                object Response = await cmd.ExecuteScalarAsync();
                Result = Convert.ToInt32(Response);

            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                CloseConnection(conn);
            }
            return Result;
        }

        /// <summary>
        /// Runs AddRewardscampaign once per list item on a single connection and reports one
        /// message for the whole batch. A null list returns null before any connection is opened.
        /// An empty list runs nothing, leaves val at 0 and returns an empty string.
        /// </summary>
        public string updateReward(List<updateRewards> ObjAddRewards)
        {
            if (ObjAddRewards == null)
            {
                return null;
            }
            // val is overwritten by each item, so after the loop it holds only the last item's
            // result.
            int val = 0;
            string msg = string.Empty;
            SqlConnection conn = OpenConnection();
            try
            {
                // There is no transaction around the loop: if item three throws, the calls for
                // items one and two have already run, and the exception ends the method.
                foreach (var ObjItem in ObjAddRewards)
                    {
                        SqlCommand cmd = conn.CreateCommand();
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandText = "[dbo].[AddRewardscampaign]";

                        cmd.Parameters.Add(new SqlParameter("RewardPoints", ObjItem.RewardPoints));
                        cmd.Parameters.Add(new SqlParameter("CampaignId", ObjItem.CampaignId));
                        cmd.Parameters.Add(new SqlParameter("ExpairyDate", ObjItem.ExpairyDate));
                        cmd.Parameters.Add(new SqlParameter("Active", ObjItem.IsActive));
                        cmd.Parameters.Add(new SqlParameter("Email", ObjItem.Email));
                        cmd.Parameters.Add(new SqlParameter("UserName", ObjItem.UserName));
                        cmd.Parameters.Add(new SqlParameter("CustomerID", ObjItem.CustomerID));

                        // The ReturnValue direction makes the procedure's RETURN status land in
                        // this parameter after execution, separately from the scalar that
                        // ExecuteScalar returns.
                        SqlParameter returnValue = cmd.Parameters.Add("@ReturnVal", SqlDbType.Int);
                        returnValue.Direction = ParameterDirection.ReturnValue;
                        // ExecuteScalar runs synchronously here; a procedure that selects no row
                        // yields null, which converts to 0.
                        val = Convert.ToInt32(cmd.ExecuteScalar());
                    }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                // The exception is rethrown to the caller, and the finally block closes the
                // connection first.
                throw ex;
            }
            finally
            {
                CloseConnection(conn);
            }
            // Success text depends only on the last item: results 1, 1, 0 return an empty string,
            // while 0, 0, 1 return the success text.
            if (val != 0)
            {
                msg = "User BudgetTrancation successfully Saved.";
            }
            return msg;
        }
        /// <summary>
        /// Synchronously fills a DataSet from GetRewardPointsCampaign for one campaign and hands it
        /// to ProcessGetRewardPointsCampaignDataSet for mapping.
        /// </summary>
        public List<Getmy> GetRewardPointsCampaign(int CampaignId)
        {
            List<Getmy> ObjGet = new List<Getmy>();
            DataSet ds = new DataSet();
            SqlConnection conn = OpenConnection();
            try
            {
                SqlCommand cmd = conn.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "[dbo].[GetRewardPointsCampaign]";

                cmd.Parameters.Add(new SqlParameter("CampaignId", CampaignId));

                SqlDataAdapter da = new SqlDataAdapter();
                da.SelectCommand = cmd;
                // Fill names the first result set "Table"; this mapping renames it "RewardPoints",
                // the name the processing method looks up. Without the mapping, that lookup
                // returns null and reading its Rows throws NullReferenceException.
                da.TableMappings.Add("Table", "RewardPoints");
                da.Fill(ds);

                ObjGet = ProcessGetRewardPointsCampaignDataSet(ds);

            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                CloseConnection(conn);
            }
            return ObjGet;
        }
        /// <summary>
        /// Turns each row of the DataSet's RewardPoints table into a Getmy. It is public, so any
        /// DataSet with a table of that name and these columns can be passed. CampaignId is unboxed
        /// with (int), so it must be a non-null int column. InitialPoint and IsActive go through
        /// Convert, which throws on NULL, and text columns become "" on NULL because
        /// DBNull.ToString returns an empty string.
        /// </summary>
        public List<Getmy> ProcessGetRewardPointsCampaignDataSet(DataSet ds)
        {
            List<Getmy> ObjGetMy = new List<Getmy>();
            Getmy objItem;

            foreach (DataRow row in ds.Tables["RewardPoints"].Rows)
            {
                objItem = new Getmy();

                objItem.CampaignId = (int)row["CampaignId"];
                objItem.InitialPoint = Convert.ToInt32(row["InitialPoint"]);
                objItem.Description = row["Description"].ToString();
                objItem.ExpiryDate = row["ExpiryDate"].ToString();
                objItem.Email = row["Email"].ToString();
                objItem.UserName = row["UserName"].ToString();
                objItem.IsActive = Convert.ToBoolean(row["IsActive"]);
                ObjGetMy.Add(objItem);
            }
            return ObjGetMy;
        }
        /// <summary>
        /// Same flow as AddRewardPoints but against AddExtraReward, and without the Email and
        /// UserName parameters; returns the first scalar as an int, 0 when no row is selected.
        /// </summary>
        public async Task<int> AddExtraReward(AddRewards ObjAddRewards)
        {
            int Result = 0;

            SqlConnection conn = OpenConnection();
            try
            {
                SqlCommand cmd = conn.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "[dbo].[AddExtraReward]";

                cmd.Parameters.Add(new SqlParameter("UserId", ObjAddRewards.UserId));
                cmd.Parameters.Add(new SqlParameter("RewardPoints", ObjAddRewards.RewardPoints));
                cmd.Parameters.Add(new SqlParameter("CampaignId", ObjAddRewards.CampaignId));
                cmd.Parameters.Add(new SqlParameter("ExpairyDate", ObjAddRewards.ExpairyDate));
                cmd.Parameters.Add(new SqlParameter("Active", ObjAddRewards.IsActive));
                cmd.Parameters.Add(new SqlParameter("Desc", ObjAddRewards.Desc));
                cmd.Parameters.Add(new SqlParameter("Action", ObjAddRewards.Action));
                cmd.Parameters.Add(new SqlParameter("IsPointAdd", ObjAddRewards.IsPointAdd));

                object Response = await cmd.ExecuteScalarAsync();
                Result = Convert.ToInt32(Response);

            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                CloseConnection(conn);
            }
            return Result;
        }
        /// <summary>
        /// Returns one page of a user's reward campaigns from GetMappedRewardList, passing
        /// PageSize, PageIndex and UserId through unchanged.
        /// </summary>
        public async Task<List<CampaingMappedUser>> GetMappedRewardList(int PageSize, int PageIndex, int UserId)
        {
            SqlConnection conn = OpenConnection();
            DataTable ds = new DataTable();
            List<CampaingMappedUser> List = new List<CampaingMappedUser>();
            try
            {
                SqlCommand cmd = conn.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "[dbo].[GetMappedRewardList]";

                cmd.Parameters.Add(new SqlParameter("PageSize", PageSize));
                cmd.Parameters.Add(new SqlParameter("PageIndex", PageIndex));
                cmd.Parameters.Add(new SqlParameter("UserId", UserId));

                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                {
                    da.Fill(ds);
                }

                if (ds.Rows.Count > 0)
                {
                    for (int i = 0; i < ds.Rows.Count; i++)
                    {
                        // BalancePoints, CampaignId and UserID go through Convert.ToInt32, which
                        // throws InvalidCastException on a NULL cell. The expiry and validity
                        // columns are kept as culture-formatted strings, and Icon, UnitRate and
                        // counts are left unset in this mapping.
                        CampaingMappedUser ObjMappedUser = new CampaingMappedUser
                        {
                            BalancePoints = Convert.ToInt32(ds.Rows[i]["BalancePoints"]),
                            CampaignDesc = ds.Rows[i]["CampaignDesc"].ToString(),
                            RewardExpiredDate = ds.Rows[i]["RewardExpiredDate"].ToString(),
                            CampaignExpiredFrom = ds.Rows[i]["CampaignExpiredFrom"].ToString(),
                            CampaignExpiredTo = ds.Rows[i]["CampaignExpiredTo"].ToString(),
                            CampaignId = Convert.ToInt32(ds.Rows[i]["CampaignId"]),
                            UserID = Convert.ToInt32(ds.Rows[i]["UserID"]),
                            CampaignName = ds.Rows[i]["CampaignName"].ToString(),
                            Aprovel = ds.Rows[i]["Aprovel"].ToString()
                        };
                        List.Add(ObjMappedUser);
                    }
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                CloseConnection(conn);
            }
            return List;
        }

        /// <summary>
        /// Links one product to one campaign through AddCampaignProduct, also passing UserId, and
        /// returns the procedure's scalar as an int, 0 when no row comes back.
        /// </summary>
        public async Task<int> CreateCampaignProduct(int ProductId, int CampaignId, int UserId)
        {
            int Result = 0;

            SqlConnection conn = OpenConnection();
            try
            {
                SqlCommand cmd = conn.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "[dbo].[AddCampaignProduct]";

                cmd.Parameters.Add(new SqlParameter("ProductId", ProductId));
                cmd.Parameters.Add(new SqlParameter("CampaignId", CampaignId));
                cmd.Parameters.Add(new SqlParameter("UserId", UserId));

                object Response = await cmd.ExecuteScalarAsync();
                Result = Convert.ToInt32(Response);

            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                CloseConnection(conn);
            }
            return Result;
        }
        /// <summary>
        /// Same three arguments as CreateCampaignProduct, sent to DeleteCampaignProduct; the
        /// returned int is whatever that procedure selects first.
        /// </summary>
        public async Task<int> DeleteCampaignProduct(int ProductId, int CampaignId, int UserId)
        {
            int Result = 0;

            SqlConnection conn = OpenConnection();
            try
            {
                SqlCommand cmd = conn.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "[dbo].[DeleteCampaignProduct]";

                cmd.Parameters.Add(new SqlParameter("ProductId", ProductId));
                cmd.Parameters.Add(new SqlParameter("CampaignId", CampaignId));
                cmd.Parameters.Add(new SqlParameter("UserId", UserId));

                object Response = await cmd.ExecuteScalarAsync();
                Result = Convert.ToInt32(Response);

            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                CloseConnection(conn);
            }
            return Result;
        }
        /// <summary>
        /// Sends the same three arguments to the ExcludeCampaignProduct procedure, so what "all"
        /// covers is decided there, not in this method.
        /// </summary>
        public async Task<int> ExcludeProductAll(int ProductId, int CampaignId, int UserId)
        {
            int Result = 0;

            SqlConnection conn = OpenConnection();
            try
            {
                SqlCommand cmd = conn.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "[dbo].[ExcludeCampaignProduct]";

                cmd.Parameters.Add(new SqlParameter("ProductId", ProductId));
                cmd.Parameters.Add(new SqlParameter("CampaignId", CampaignId));
                cmd.Parameters.Add(new SqlParameter("UserId", UserId));

                object Response = await cmd.ExecuteScalarAsync();
                Result = Convert.ToInt32(Response);

            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                CloseConnection(conn);
            }
            return Result;
        }

        /// <summary>
        /// This overload and the campaign-id overload share a name. A call with three int arguments
        /// binds here, because the other overload's second parameter is bool and an int does not
        /// convert to bool; a call with a single int binds to the other one.
        /// </summary>
        public async Task<List<CampaingMappedUser>> GetCampaignProductList(int PageSize, int PageIndex, int UserId)
        {
            SqlConnection conn = OpenConnection();
            DataTable ds = new DataTable();
            List<CampaingMappedUser> List = new List<CampaingMappedUser>();
            try
            {
                SqlCommand cmd = conn.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "[dbo].[CampaignProductList]";

                cmd.Parameters.Add(new SqlParameter("PageSize", PageSize));
                cmd.Parameters.Add(new SqlParameter("PageIndex", PageIndex));
                cmd.Parameters.Add(new SqlParameter("UserId", UserId));

                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                {
                    da.Fill(ds);
                }

                if (ds.Rows.Count > 0)
                {
                    for (int i = 0; i < ds.Rows.Count; i++)
                    {
                        // ValidFrom and ValidTo are stored into the CampaignExpiredFrom and
                        // CampaignExpiredTo properties. ProductCount falls back to 0 on NULL and
                        // otherwise is parsed from its string form. TotalCount is read from every
                        // row, so the procedure must supply it on each row, not in a separate
                        // result set. UnitRate must be a non-null decimal because it is unboxed
                        // directly.
                        CampaingMappedUser ObjMappedUser = new CampaingMappedUser
                        {
                            CampaignDesc = ds.Rows[i]["CampaignDesc"].ToString(),
                            CampaignExpiredFrom = ds.Rows[i]["ValidFrom"].ToString(),
                            CampaignExpiredTo = ds.Rows[i]["ValidTo"].ToString(),
                            CampaignId = Convert.ToInt32(ds.Rows[i]["CampaignId"]),
                            CampaignName = ds.Rows[i]["CampaignName"].ToString(),
                            ProductCount = ds.Rows[i]["ProductCount"] == DBNull.Value ? 0 : Convert.ToInt32(ds.Rows[i]["ProductCount"].ToString()),
                            Icon = (ds.Rows[i]["Icon"] != DBNull.Value ? System.Configuration.ConfigurationManager.AppSettings["FilesURL40"] + "/CampaignIcon/" + ds.Rows[i]["Icon"].ToString() : null),
                            UnitRate = (decimal)ds.Rows[i]["UnitRate"],
                            ProductType = ds.Rows[i]["ProductType"].ToString(),
                            Product= ds.Rows[i]["Product"].ToString(),
                            CampaignPoint = Convert.ToInt32(ds.Rows[i]["CampaignPoint"]),
                            Aprovel = ds.Rows[i]["Aprovel"].ToString(),
                            TotalCount = Convert.ToInt32(ds.Rows[i]["TotalCount"])
                        };
                        List.Add(ObjMappedUser);
                    }
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                CloseConnection(conn);
            }
            return List;
        }
        /// <summary>
        /// Lists price ranges from a parameterless procedure; the RatioMasterId column becomes
        /// PriceRangeId and Name is copied as text.
        /// </summary>
        public async Task<List<PriceRangeList>> GetPriceRangeList()
        {
            SqlConnection conn = OpenConnection();
            DataTable ds = new DataTable();
            List<PriceRangeList> List = new List<PriceRangeList>();
            try
            {
                SqlCommand cmd = conn.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "[dbo].[GetPriceRangeList]";


                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                {
                    da.Fill(ds);
                }

                if (ds.Rows.Count > 0)
                {
                    for (int i = 0; i < ds.Rows.Count; i++)
                    {
                        PriceRangeList ObjPriceRange = new PriceRangeList
                        {
                            PriceRangeId = Convert.ToInt32(ds.Rows[i]["RatioMasterId"]),
                            Name = ds.Rows[i]["Name"].ToString()
                        };
                        List.Add(ObjPriceRange);
                    }
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                CloseConnection(conn);
            }
            return List;
        }
        /// <summary>
        /// Loads everything needed to show one campaign's products in a single round trip. Only
        /// CampaignId and CustomerId reach the database; translations, pageSize and pageIndex only
        /// steer ProcessDataSet. With the defaults, translations are included and no paging values
        /// are recorded.
        /// </summary>
        public async Task<List<CampaignProduct>> GetCampaignProductList(int CampaignId, bool translations = true, int? pageSize = null, int? pageIndex = null,int CustomerId=0)
        {
            SqlConnection conn = OpenConnection();
            DataSet ds = new DataSet();
            List<CampaignProduct> List = new List<CampaignProduct>();
            try
            {
                SqlCommand cmd = conn.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "[dbo].[CampaignProduct]";

                cmd.Parameters.Add(new SqlParameter("CampaignId", CampaignId));
                cmd.Parameters.Add(new SqlParameter("CustomerID", CustomerId));
                SqlDataAdapter da = new SqlDataAdapter();
                da.SelectCommand = cmd;
                // Fill names result sets "Table", "Table1", … in the order the procedure returns
                // them, so these twelve mappings depend on that exact order. If the procedure
                // returns fewer sets, the missing names are absent and the later lookups by name
                // get null and throw when their Rows are read.
                da.TableMappings.Add("Table", "CampaignMaster");
                da.TableMappings.Add("Table1", "CampaignProducts");
                da.TableMappings.Add("Table2", "ProductPrices");
                da.TableMappings.Add("Table3", "CustomerProductFixedLogos");
                da.TableMappings.Add("Table4", "ProductPrintPrices");
                da.TableMappings.Add("Table5", "ProductionLinePrices");
                da.TableMappings.Add("Table6", "ProductionLinePrintPrices");
                da.TableMappings.Add("Table7", "Translations");
                da.TableMappings.Add("Table8", "ProductColors");
                da.TableMappings.Add("Table9", "ProductFutureStocks");
                da.TableMappings.Add("Table10", "ParentProductFutureStocks");
                da.TableMappings.Add("Table11", "ProductDownloads");
                da.Fill(ds);


                // All mapping happens in memory after Fill has completed, so the database work is
                // over by the time ProcessDataSet runs.
                List = ProcessDataSet(ds, translations, pageSize, pageIndex);

            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                CloseConnection(conn);
            }
            return List;
        }
        /// <summary>
        /// Builds one CampaignProduct per CampaignMaster row and attaches that campaign's products,
        /// prices and optional translations by filtering the other tables with DataTable.Select.
        /// Normally the procedure returns one master row, giving a one-element list; no master rows
        /// give an empty list.
        /// </summary>
        public List<CampaignProduct> ProcessDataSet(DataSet ds, bool translations, int? pageSize, int? pageIndex)
        {
            List<CampaignProduct> lstCampaignProducts = new List<CampaignProduct>();
            CampaignProduct objItem;

            foreach (DataRow drProductBlock in ds.Tables["CampaignMaster"].Rows)
            {
                objItem = new CampaignProduct();

                // CampaignId and NumberOfProducts are unboxed with (int) and UnitRate with
                // (decimal), so those columns must be non-null with exactly those types.
                // Convert.ToString turns NULL text columns into "".
                objItem.CampaignId = (int)drProductBlock["CampaignId"];
                objItem.CampaignDesc = Convert.ToString(drProductBlock["CampaignDesc"]);
                objItem.CampaignExpiredFrom = Convert.ToString(drProductBlock["ValidFrom"]);
                objItem.CampaignExpiredTo = Convert.ToString(drProductBlock["ValidTo"]);
                objItem.CampaignName = Convert.ToString(drProductBlock["CampaignName"]);
                objItem.NumberOfProducts = (int)drProductBlock["NumberOfProducts"];
                objItem.UnitRate = (decimal)drProductBlock["UnitRate"];
                objItem.ProductType = Convert.ToString(drProductBlock["ProductType"]);
                objItem.Product = Convert.ToString(drProductBlock["Product"]);
                objItem.CampaignPoint = Convert.ToInt32(drProductBlock["CampaignPoint"]);
               
                // Each filter is a DataTable expression such as "CampaignId = 12", so
                // CampaignProducts, ProductPrices and ProductionLinePrices must all carry a
                // CampaignId column. The whole DataSet is passed too, because the product method
                // filters further tables by product or production-line id.
                objItem.Products = ProcessProductBlockDataRows (ds.Tables["CampaignProducts"].Select(string.Format("CampaignId = {0}", (int)drProductBlock["CampaignId"])), ds.Tables["ProductPrices"].Select(string.Format("CampaignId = {0}", (int)drProductBlock["CampaignId"])), ds.Tables["ProductionLinePrices"].Select(string.Format("CampaignId = {0}", (int)drProductBlock["CampaignId"])), ds, (int)drProductBlock["CampaignId"]);

                // Paging values are recorded only when both are supplied; the Products list itself
                // is not cut down here.
                if (pageSize != null && pageIndex != null)
                {
                    objItem.ProductsPageIndex = pageIndex;
                    objItem.ProductsPageSize = pageSize;
                }

                // Sorting is done after the products are built, by Name with the default
                // culture-sensitive string comparer; OrderBy is stable, so products with equal
                // names keep their row order.
                objItem.Products = objItem.Products.OrderBy(a => a.Name).ToList();

                // Every campaign gets start 0 and end 5, whatever its product count.
                objItem.start = 0;
                objItem.end = 5;

                if (translations)
                {
                    // Translations are matched on ObjectID equal to the campaign id, and only when
                    // the translations flag is true; otherwise that property is left unset.
                    objItem.Translations = new Translations().ProcessDataRows(ds.Tables["Translations"].Select(string.Format("ObjectID = {0}", (int)drProductBlock["CampaignId"])));
                }

                lstCampaignProducts.Add(objItem);
            }

            return lstCampaignProducts;
        }
        /// <summary>
        /// For each product row, builds a ProductPreview in these steps. It chooses a stock source
        /// (own, parent or stock-parent) and clamps past future-stock dates to today. It derives
        /// incoming stock and the new, discount and last-chance flags. It picks either regular tier
        /// prices or priority-production-line prices and adds fixed-logo print surcharges. Finally
        /// it records the min and max price. CampaignId only narrows the fixed-logo lookup.
        /// </summary>
        public List<ProductPreview> ProcessProductBlockDataRows(IEnumerable<DataRow> ProductBlockProducts, IEnumerable<DataRow> ProductPricesRows, IEnumerable<DataRow> ProductionLinePrices, DataSet ds, int CampaignId)
        {
            // VAT is applied as a percentage: price + price × VAT ÷ 100, so a price of 10 with VAT
            // 25 becomes 12.5 before rounding.
            int DataBaseCalculationsDecimalPercision = 100;

            List<ProductPreview> lstProducts = new List<ProductPreview>();

            foreach (DataRow drProduct in ProductBlockProducts)
            {
                // Nullable columns are checked against DBNull first, but isInternalStockProduct,
                // isMarketingProduct and OrderedQuantity are unboxed directly, and unboxing DBNull
                // to a nullable type throws InvalidCastException, so those columns must be
                // non-null. ImageURL joins FilesURL40 + "ProductImages/" + SupplierID + "/" +
                // ProductIdManual + "/" + ImageName, for example supplier 7, "AB1" and "x.jpg"
                // give the setting followed by "ProductImages/7/AB1/x.jpg".
                ProductPreview objProduct = new ProductPreview()
                {
                    ProductID = (int)drProduct["ProductID"],
                    ProductIdManual = drProduct["ProductIdManual"].ToString(),
                    SupplierQualityLevel = (drProduct["SupplierQualityLevel"] != DBNull.Value ? (int?)drProduct["SupplierQualityLevel"] : (int?)null),
                    ParentProductID = (drProduct["ParentProductID"] != DBNull.Value ? (int?)drProduct["ParentProductID"] : (int?)null),
                    StockParentProductID = (drProduct["StockParentProductID"] != DBNull.Value ? (int?)drProduct["StockParentProductID"] : (int?)null),
                    StockParentProductDiscontinuedDate = (drProduct["StockParentProductDiscontinuedDate"] != DBNull.Value ? (DateTime?)drProduct["StockParentProductDiscontinuedDate"] : (DateTime?)null),
                    IsStockParentProductDiscontinued = false,
                    Name = drProduct["ProductName"].ToString(),
                    ImageURL = System.Configuration.ConfigurationManager.AppSettings["FilesURL40"] + "ProductImages/" + drProduct["SupplierID"].ToString() + "/" + drProduct["ProductIdManual"].ToString() + "/" + drProduct["ImageName"].ToString(),
                    ProductCardLabel = drProduct["ProductCardLabel"].ToString(),
                    ProductUnitName = drProduct["ProductUnitName"].ToString(),
                    CurrencyCode = drProduct["CurrencyCode"].ToString(),
                    DeliveryWeeksFrom = (drProduct["DeliveryWeeksFrom"] != DBNull.Value ? (int?)drProduct["DeliveryWeeksFrom"] : (int?)null),
                    DeliveryWeeksTo = (drProduct["DeliveryWeeksTo"] != DBNull.Value ? (int?)drProduct["DeliveryWeeksTo"] : (int?)null),
                    MinimumOrder = (drProduct["MinimumOrder"] != DBNull.Value ? (int?)drProduct["MinimumOrder"] : (int?)null),
                    isInternalStockProduct = (bool?)drProduct["isInternalStockProduct"],
                    StockBalance = (drProduct["StockBalance"] != DBNull.Value ? (int?)drProduct["StockBalance"] : (int?)null),
                    isNewProduct = false,
                    isDiscountedProduct = false,
                    PriorityProductionLineID = (drProduct["PriorityProductProductionLineID"] != DBNull.Value ? (int?)drProduct["PriorityProductProductionLineID"] : (int?)null),
                    ProductionDate = (drProduct["ProductionDate"] != DBNull.Value ? (DateTime?)drProduct["ProductionDate"] : (DateTime?)null),
                    DeliveryDate = (drProduct["DeliveryDate"] != DBNull.Value ? (DateTime?)drProduct["DeliveryDate"] : (DateTime?)null),
                    NearestDeliveryDate = (drProduct["NearestDeliveryDate"] != DBNull.Value ? (DateTime?)drProduct["NearestDeliveryDate"] : (DateTime?)null),
                    LastChanceToOrder = false,
                    OrderedQuantity = (int?)drProduct["OrderedQuantity"],
                    TransportationOriginCountryCode = drProduct["TransportationOriginCountryCode"].ToString(),
                    TransportationOriginCountryName = drProduct["TransportationOriginCountryName"].ToString(),
                    isMarketingProduct = (bool?)drProduct["isMarketingProduct"],
                    BrandId = Convert.ToInt32(drProduct["BrandId"]),
                    BrandName = drProduct["BrandName"].ToString(),
                    ProductColors = new ProductColors().ProcessProductPreviewDataRows(ds.Tables["ProductColors"].Select(string.Format("ProductID = {0}", (int)drProduct["ProductID"]))),
                    ProductDownloads = new Products().ProcessProductDownloads(ds.Tables["ProductDownloads"].Select(string.Format("ProductID = {0}", (int)drProduct["ProductID"])), null, null, false)
                };

                // A product with neither a parent nor a stock parent uses its own future-stock
                // rows; otherwise its stock balance and on-stock date are replaced by the parent's
                // columns from the same row.
                if (objProduct.ParentProductID == null && objProduct.StockParentProductID == null)
                {
                    objProduct.ProductFutureStock = new ProductFutureStock().ProcessProductDataRows(ds.Tables["ProductFutureStocks"].Select(string.Format("ProductID = {0}", (int)drProduct["ProductID"])), null, null, false);
                }
                else
                {
                    objProduct.StockBalance = (drProduct["ParentStockBalance"] != DBNull.Value ? (int?)drProduct["ParentStockBalance"] : (int?)null);
                    objProduct.OnStockFromDate = (drProduct["ParentOnStockFromDate"] != DBNull.Value ? (DateTime?)drProduct["ParentOnStockFromDate"] : (DateTime?)null);

                    // When both ids are set, ParentProductID wins and the stock-parent
                    // discontinuation check below is skipped.
                    if (objProduct.ParentProductID != null)
                    {
                        objProduct.ProductFutureStock = new ProductFutureStock().ProcessProductDataRows(ds.Tables["ParentProductFutureStocks"].Select(string.Format("ProductID = {0}", (int)drProduct["ParentProductID"])), null, null, false);
                    }
                    else
                    {
                        // The discontinued date's midnight is compared with the current time, so a
                        // product discontinued today counts as discontinued for the whole day.
                        if (objProduct.StockParentProductDiscontinuedDate != null && objProduct.StockParentProductDiscontinuedDate.Value.Date < DateTime.Now)
                            objProduct.IsStockParentProductDiscontinued = true;

                        // IsStockParentProductDiscontinued was set to false in the initializer, so
                        // .Value has a value here. A discontinued stock parent gets an empty list
                        // instead of its future-stock rows.
                        if (objProduct.IsStockParentProductDiscontinued.Value == false)
                        {
                            objProduct.ProductFutureStock = new ProductFutureStock().ProcessProductDataRows(ds.Tables["ParentProductFutureStocks"].Select(string.Format("ProductID = {0}", (int)drProduct["StockParentProductID"])), null, null, false);
                        }
                        else
                        {
                            objProduct.ProductFutureStock = new List<Product_FutureStock>();
                        }
                    }
                }

                // Future-stock entries dated before today are moved to today's date and marked
                // isExpired; for example an entry from three days ago becomes today with isExpired
                // true.
                foreach (var item in objProduct.ProductFutureStock)
                {
                    if (item.Date != null && item.Date.Value.Date < DateTime.Now.Date)
                    {
                        item.Date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                        item.isExpired = true;
                    }
                }

                objProduct.ShowIncomingStock = false;
                // The first entry in list order with a date and a positive quantity supplies the
                // incoming stock. Its delivery date is the entry date plus DeliveryWeeksTo × 7
                // days, or × 1 day when TreatDeliveryWeeksAsDaysForISPs is set and the product is
                // internal stock. DeliveryWeeksTo 2 from date D gives D + 14, or D + 2.
                // DeliveryWeeksTo must be non-null whenever such an entry exists, since .Value is
                // read.
                if (objProduct.ProductFutureStock.Any())
                {
                    // Read only when there are future-stock entries; the column must be a non-null
                    // bit because it is unboxed directly.
                    bool TreatDeliveryWeeksAsDaysForISPs = (bool)drProduct["TreatDeliveryWeeksAsDaysForISPs"];
                    foreach (var item in objProduct.ProductFutureStock)
                    {
                        if (item.Date != null && item.Value != null && item.Value > 0)
                        {
                            objProduct.ShowIncomingStock = true;
                            objProduct.IncomingStockBalance = item.Value;
                            objProduct.IncomingStockDeliveryDate = item.Date.Value.AddDays((objProduct.DeliveryWeeksTo.Value * (TreatDeliveryWeeksAsDaysForISPs && objProduct.isInternalStockProduct.Value ? 1 : 7)));
                            break;
                        }
                    }
                }
                // The future-stock list is dropped once the incoming-stock fields are derived, so
                // callers get only ShowIncomingStock, IncomingStockBalance and
                // IncomingStockDeliveryDate.
                objProduct.ProductFutureStock = null;
                // The product counts as new only while its ProductNewEndDate lies in the future; a
                // NULL end date leaves it not new.
                if (drProduct["ProductNewEndDate"] != DBNull.Value && (DateTime)drProduct["ProductNewEndDate"] > DateTime.Now)
                {
                    objProduct.isNewProduct = true;
                }
                // A discount applies whenever a percentage is present and its end date is either
                // NULL or still in the future. A percentage of 15 with no end date gives a 15
                // percent discount; a NULL percentage means no discount whatever the date.
                if ((drProduct["ProductDiscountEndDate"] == DBNull.Value || (drProduct["ProductDiscountEndDate"] != DBNull.Value && (DateTime)drProduct["ProductDiscountEndDate"] > DateTime.Now)) && drProduct["ProductDiscountPercentage"] != DBNull.Value)
                {
                    objProduct.isDiscountedProduct = true;
                    objProduct.DiscountPercentage = (drProduct["ProductDiscountPercentage"] == DBNull.Value ? (int?)null : (int?)drProduct["ProductDiscountPercentage"]);
                }

                // Internal-stock products lose their production-line data and get OrderedQuantity
                // 0. Because PriorityProductionLineID is now null, they always take the regular
                // price branch below.
                if (objProduct.isInternalStockProduct.Value)
                {
                    objProduct.PriorityProductionLineID = null;
                    objProduct.ProductionDate = null;
                    objProduct.DeliveryDate = null;
                    objProduct.NearestDeliveryDate = null;
                    objProduct.OrderedQuantity = 0;
                }

                // A non-null VATPercentage must be a float column because it is unboxed as double;
                // NULL means prices are shown without VAT.
                double VATPercentageToInclude = (drProduct["VATPercentage"] != DBNull.Value ? (double)drProduct["VATPercentage"] : 0);

                // Without a priority production line, prices come from the campaign's
                // ProductPrices rows, either the product's own or its parent's.
                if (objProduct.PriorityProductionLineID == null)
                {
                    if (objProduct.ParentProductID == null)
                    {
                        objProduct.ProductPrices = ProcessProductBlockPricesDataRows(ProductPricesRows.Where(x => x.Field<int>("ProductID") == objProduct.ProductID), VATPercentageToInclude);
                    }
                    else
                    {
                        // For a child product only parent tiers whose MaximumQuantity is at least
                        // the child's MinimumOrder are kept. With MinimumOrder 50 and tiers ending
                        // at 49, 99 and int.MaxValue, the last two remain. A null MinimumOrder
                        // makes the lifted comparison false, so no tier is kept.
                        objProduct.ProductPrices = ProcessProductBlockPricesDataRows(ProductPricesRows.Where(x => x.Field<int>("ProductID") == objProduct.ParentProductID && x.Field<int>("MaximumQuantity") >= objProduct.MinimumOrder), VATPercentageToInclude);
                    }
                }
                else
                {
                    // A null MinimumOrder counts as 0.
                    objProduct.OrderedQuantityPlusMOQ = objProduct.OrderedQuantity + (objProduct.MinimumOrder ?? 0);
                    // DaysOnlineToJoin counts whole calendar days until production minus one:
                    // production ten days away gives 9, and production today gives -1.
                    // OrderedQuantityPlusMOQ above is null when OrderedQuantity is null.
                    if (objProduct.ProductionDate != null)
                        objProduct.DaysOnlineToJoin = (objProduct.ProductionDate.Value.Date - DateTime.Now.Date).Days - 1;

                    // Last chance applies when now plus the configured
                    // LastChanceToOrder_NumberOfDays passes the production date. With 3 days
                    // configured, production two days away sets the flag and production five days
                    // away does not. A missing or non-integer setting leaves it false.
                    if (objProduct.ProductionDate != null && ConfigurationManager.AppSettings["LastChanceToOrder_NumberOfDays"] != null && int.TryParse(ConfigurationManager.AppSettings["LastChanceToOrder_NumberOfDays"].ToString(), out int lastChanceToOrderNumberOfDaysInt) && DateTime.Now.AddDays(lastChanceToOrderNumberOfDaysInt) > objProduct.ProductionDate)
                    {
                        objProduct.LastChanceToOrder = true;
                    }

                    // Production-line prices are built by
                    // ProductPrices.ProcessProductPreviewDataRows from the rows of this product's
                    // priority line, not by ProcessProductBlockPricesDataRows in this class.
                    objProduct.ProductPrices = new ProductPrices().ProcessProductPreviewDataRows(ProductionLinePrices.Where(x => x.Field<int>("ProductionLineID") == objProduct.PriorityProductionLineID), VATPercentageToInclude);

                    if (objProduct.ProductPrices != null)
                    {
                        // The tier whose range contains OrderedQuantityPlusMOQ is chosen, and if
                        // none does, the tier with the lowest MinimumQuantity. With tiers 1–99,
                        // 100–499 and 500–int.MaxValue and a quantity of 150, the middle tier is
                        // chosen.
                        var qtyDiscPrice = objProduct.ProductPrices.FirstOrDefault(x => x.MinimumQuantity <= objProduct.OrderedQuantityPlusMOQ && objProduct.OrderedQuantityPlusMOQ <= x.MaximumQuantity);
                        if (qtyDiscPrice == null) qtyDiscPrice = objProduct.ProductPrices.OrderBy(x => x.MinimumQuantity).FirstOrDefault();

                        if (qtyDiscPrice != null)
                        {
                            // The top tier has no further drop, so progress is reported as 100
                            // percent with 0 items still needed.
                            if (qtyDiscPrice.MaximumQuantity == int.MaxValue)
                            {
                                objProduct.NextPriceDropPercentage = 100;
                                objProduct.NextPriceDropQuantity = 0;
                            }
                            else
                            {
                                // Progress is the quantity over the first quantity of the next
                                // tier, truncated to a whole percent. With 150 ordered in the
                                // 100–499 tier, 150 ÷ 500 × 100 = 30, and 500 − 150 = 350 more
                                // items reach the next price. OrderedQuantityPlusMOQ must have a
                                // value here, since .Value is read.
                                objProduct.NextPriceDropPercentage = (int)Math.Truncate((decimal)objProduct.OrderedQuantityPlusMOQ.Value / (qtyDiscPrice.MaximumQuantity.Value + 1) * 100);
                                objProduct.NextPriceDropQuantity = qtyDiscPrice.MaximumQuantity + 1 - objProduct.OrderedQuantityPlusMOQ;
                            }
                        }
                    }
                }

                // Fixed-logo print prices are folded into each tier price, taken from the
                // product's print prices or from the priority line's print prices to match the
                // price source chosen above.
                if (objProduct.ProductPrices != null && objProduct.ProductPrices.Count > 0)
                {
                    IEnumerable<DataRow> rowItems;
                    if (objProduct.PriorityProductionLineID == null)
                    {
                        rowItems = ds.Tables["ProductPrintPrices"].Select(string.Format("ProductID = {0}", (int)drProduct["ProductID"]));
                    }
                    else
                    {
                        rowItems = ds.Tables["ProductionLinePrintPrices"].Select(string.Format("ProductionLineID = {0}", objProduct.PriorityProductionLineID));
                    }

                    bool fixedLogoPriceChanged = false;

                    // When the customer has fixed logos for this campaign and product, only print
                    // rows matching a fixed logo's LogoTypeID, NumberOfColors, LogoPositionID and
                    // LogoMaxAreaID are kept. Nullable ids compare equal when both are null. A
                    // print row matching two fixed-logo rows is added once per match.
                    IEnumerable<DataRow> rowsCustomerProductFixedLogo = ds.Tables["CustomerProductFixedLogos"].Select(string.Format("CampaignId = {0} AND ProductID = {1}", CampaignId, (int)drProduct["ProductID"]));
                    if (rowsCustomerProductFixedLogo.Any())
                    {
                        List<DataRow> newItems = new List<DataRow>();
                        foreach (DataRow drFL in rowsCustomerProductFixedLogo)
                        {
                            List<DataRow> ProductPrintPricesDataRows = rowItems.Where(x => x.Field<int>("LogoTypeID") == drFL.Field<int>("LogoTypeID") &&
                                x.Field<int>("NumberOfColors") == drFL.Field<int>("NumberOfColors") &&
                                x.Field<int?>("LogoPositionID") == drFL.Field<int?>("LogoPositionID") &&
                                x.Field<int?>("LogoMaxAreaID") == drFL.Field<int?>("LogoMaxAreaID")).ToList();
                            if (ProductPrintPricesDataRows != null)
                                newItems.AddRange(ProductPrintPricesDataRows);

                        }
                        rowItems = newItems;

                        fixedLogoPriceChanged = true;
                    }
                    else
                    {
                        // Without customer-specific fixed logos, the print rows already flagged
                        // isFixedLogo are used; if there are none, the prices stay unchanged.
                        rowItems = rowItems.Where(x => x.Field<bool>("isFixedLogo"));
                        if (rowItems.Count() > 0)
                        {
                            fixedLogoPriceChanged = true;
                        }
                    }

                    // For each tier, print rows are matched on ProductPriceID for regular prices
                    // or ProductionLinePriceID for line prices, both held in the tier's
                    // ProductPriceID. Each logo price is rounded with Utils.LinkRound, VAT is
                    // added, and the sum is rounded again. A 12.50 tier with a 1.00 logo and VAT
                    // 25 becomes 12.50 + 1.00 + 0.25 = 13.75 before the final rounding.
                    if (fixedLogoPriceChanged && rowItems.Count() > 0)
                    {
                        foreach (ProductPrice pp in objProduct.ProductPrices)
                        {
                            List<DataRow> newRows;
                            if (objProduct.PriorityProductionLineID == null)
                            {
                                newRows = rowItems.Where(x => x.Field<int>("ProductPriceID") == pp.ProductPriceID).ToList();
                            }
                            else
                            {
                                newRows = rowItems.Where(x => x.Field<int>("ProductionLinePriceID") == pp.ProductPriceID).ToList();
                            }

                            if (newRows != null)
                            {
                                foreach (DataRow dr in newRows)
                                {
                                    decimal? roundedFixedLogoPrice = Utils.LinkRound(dr.Field<decimal>("Price"));
                                    pp.Price += roundedFixedLogoPrice + roundedFixedLogoPrice * (decimal)VATPercentageToInclude / DataBaseCalculationsDecimalPercision;
                                }
                                pp.Price = Utils.LinkRound(pp.Price);
                            }
                        }
                    }
                }

                // MinPrice and MaxPrice cover all tiers after any logo surcharge. The first tier
                // in list order then shows the product's MinimumOrder as its starting quantity, so
                // a tier starting at 1 with MinimumOrder 50 shows 50.
                if (objProduct.ProductPrices != null && objProduct.ProductPrices.Count > 0)
                {
                    objProduct.MinPrice = objProduct.ProductPrices.Min(x => x.Price);
                    objProduct.MaxPrice = objProduct.ProductPrices.Max(x => x.Price);
                    objProduct.ProductPrices[0].MinimumQuantity = objProduct.MinimumOrder;
                }
                lstProducts.Add(objProduct);
            }

            return lstProducts;
        }
        /// <summary>
        /// Converts tier rows into ProductPrice objects with VAT added and Utils.LinkRound applied.
        /// MinimumQuantity, MaximumQuantity and Price are unboxed directly, so they must be
        /// non-null with those exact types.
        /// </summary>
        public List<ProductPrice> ProcessProductBlockPricesDataRows(IEnumerable<DataRow> rowsProductPrices, double VATPercentageToInclude)
        {
            int DataBaseCalculationsDecimalPercision = 100;

            List<ProductPrice> lstProductPrices = new List<ProductPrice>();

            foreach (DataRow drPrice in rowsProductPrices)
            {
                ProductPrice objProductPrice = new ProductPrice()
                {
                    MinimumQuantity = (int)drPrice["MinimumQuantity"],
                    MaximumQuantity = (int)drPrice["MaximumQuantity"],
                    Price = (decimal)drPrice["Price"],
                };
                // Price 10 with VAT 25 becomes 10 + 10 × 25 ÷ 100 = 12.5, which is then rounded.
                objProductPrice.Price += (objProductPrice.Price * (decimal)VATPercentageToInclude / DataBaseCalculationsDecimalPercision);
                objProductPrice.Price = Utils.LinkRound(objProductPrice.Price);
                try
                {
                    // The id is read from ProductPriceID and then from ProductionLinePriceID, each
                    // in its own try with an empty catch. A missing column or a NULL cell throws
                    // and is ignored, so the id comes from whichever column succeeds, the second
                    // winning when both do, and stays at its default when neither does.
                    objProductPrice.ProductPriceID = (int)drPrice["ProductPriceID"];
                }
                catch { }
                try
                {
                    objProductPrice.ProductPriceID = (int)drPrice["ProductionLinePriceID"];
                }
                catch { }
                lstProductPrices.Add(objProductPrice);
            }

            return lstProductPrices;
        }

        /// <summary>
        /// Lists every campaign attached to a user through UserCampaign, with balance points,
        /// reward id and icon; it takes no paging arguments.
        /// </summary>
        public async Task<List<CampaingMappedUser>> GetUserCampaignList(int UserId)
        {
            SqlConnection conn = OpenConnection();
            DataTable ds = new DataTable();
            List<CampaingMappedUser> List = new List<CampaingMappedUser>();
            try
            {
                SqlCommand cmd = conn.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "[dbo].[UserCampaign]";
                cmd.Parameters.Add(new SqlParameter("UserId", UserId));

                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                {
                    da.Fill(ds);
                }

                if (ds.Rows.Count > 0)
                {
                    for (int i = 0; i < ds.Rows.Count; i++)
                    {
                        // RewardId is parsed from its string form, so a NULL RewardId gives an
                        // empty string and a FormatException. Aprovel is filled from the Status
                        // column here, unlike the other list methods, which read an Aprovel
                        // column. The Icon URL follows the same FilesURL40 + "/CampaignIcon/" rule
                        // as in GetCampaigns.
                        CampaingMappedUser ObjMappedUser = new CampaingMappedUser
                        {
                            BalancePoints = Convert.ToInt32(ds.Rows[i]["BalancePoints"]),
                            CampaignDesc = ds.Rows[i]["CampaignDesc"].ToString(),
                            RewardExpiredDate = ds.Rows[i]["RewardExpiredDate"].ToString(),
                            CampaignExpiredFrom = ds.Rows[i]["CampaignExpiredFrom"].ToString(),
                            CampaignExpiredTo = ds.Rows[i]["CampaignExpiredTo"].ToString(),
                            CampaignId = Convert.ToInt32(ds.Rows[i]["CampaignId"]),
                            UserID = Convert.ToInt32(ds.Rows[i]["UserID"]),
                            CampaignName = ds.Rows[i]["CampaignName"].ToString(),
                            RewardId = Convert.ToInt32(ds.Rows[i]["RewardId"].ToString()),
                            Icon = (ds.Rows[i]["Icon"] != DBNull.Value ? System.Configuration.ConfigurationManager.AppSettings["FilesURL40"] + "/CampaignIcon/" + ds.Rows[i]["Icon"].ToString() : null),
                            Aprovel = ds.Rows[i]["Status"].ToString()
                        };
                        List.Add(ObjMappedUser);
                    }
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                CloseConnection(conn);
            }
            return List;
        }
        /// <summary>
        /// Stores a banner request with contact details, up to five product and quantity pairs and
        /// program preferences through CreateBanner, and returns the procedure's first scalar as an
        /// int, 0 when no row comes back.
        /// </summary>
        public async Task<int> CreateBanner(BannerList ObjBannerList)
        {
            int Result = 0;
            SqlConnection connection = OpenConnection();
            try
            {
                SqlCommand command = connection.CreateCommand();
                command.CommandType = CommandType.StoredProcedure;
                // The procedure name has no schema prefix, so SQL Server resolves it through the
                // caller's default schema before dbo.
                command.CommandText = "CreateBanner";

                command.Parameters.Add(new SqlParameter("Salutation", ObjBannerList.Salutation));
                command.Parameters.Add(new SqlParameter("FirstName", ObjBannerList.FirstName));
                command.Parameters.Add(new SqlParameter("LastName", ObjBannerList.LastName));
                command.Parameters.Add(new SqlParameter("CompanyName", ObjBannerList.CompanyName));
                command.Parameters.Add(new SqlParameter("Department", ObjBannerList.Department));
                command.Parameters.Add(new SqlParameter("CompanyEmail", ObjBannerList.CompanyEmail));
                command.Parameters.Add(new SqlParameter("Mobile", ObjBannerList.Mobile));
                command.Parameters.Add(new SqlParameter("Product1", ObjBannerList.Product1));
                command.Parameters.Add(new SqlParameter("Quantity1", ObjBannerList.Quantity1));
                command.Parameters.Add(new SqlParameter("Product2", ObjBannerList.Product2));
                command.Parameters.Add(new SqlParameter("Quantity2", ObjBannerList.Quantity2));
                command.Parameters.Add(new SqlParameter("Product3", ObjBannerList.Product3));
                command.Parameters.Add(new SqlParameter("Quantity3", ObjBannerList.Quantity3));
                command.Parameters.Add(new SqlParameter("Product4", ObjBannerList.Product4));
                command.Parameters.Add(new SqlParameter("Quantity4", ObjBannerList.Quantity4));
                command.Parameters.Add(new SqlParameter("Product5", ObjBannerList.Product5));
                command.Parameters.Add(new SqlParameter("Quantity5", ObjBannerList.Quantity5));
                // The model property TypeofLogo is sent under the parameter name LogoType.
                command.Parameters.Add(new SqlParameter("LogoType", ObjBannerList.TypeofLogo));
                command.Parameters.Add(new SqlParameter("RequiredBy", ObjBannerList.RequiredBy));
                command.Parameters.Add(new SqlParameter("DeliveryType", ObjBannerList.DeliveryType));
                command.Parameters.Add(new SqlParameter("DigitalProducts", ObjBannerList.DigitalProducts));
                command.Parameters.Add(new SqlParameter("PhysicalProducts", ObjBannerList.PhysicalProducts));
                command.Parameters.Add(new SqlParameter("Merchandise_CompanyLogo", ObjBannerList.Merchandise_CompanyLogo));
                command.Parameters.Add(new SqlParameter("WhiteLabelling_Program", ObjBannerList.WhiteLabelling_Program));
                command.Parameters.Add(new SqlParameter("AnnualBudget", ObjBannerList.AnnualBudget));
                command.Parameters.Add(new SqlParameter("Target_Audience", ObjBannerList.Target_Audience));
                command.Parameters.Add(new SqlParameter("BrandName", ObjBannerList.BrandName));
                command.Parameters.Add(new SqlParameter("ModelNo", ObjBannerList.ModelNo));
                command.Parameters.Add(new SqlParameter("Quantity", ObjBannerList.Quantity));
                command.Parameters.Add(new SqlParameter("Target_Price", ObjBannerList.Target_Price));
                command.Parameters.Add(new SqlParameter("BillBoardId", ObjBannerList.BillBoardId));
                command.Parameters.Add(new SqlParameter("BannerId", ObjBannerList.BannerId));
                command.Parameters.Add(new SqlParameter("DigitalProductName", ObjBannerList.DigitalProductName));
                command.Parameters.Add(new SqlParameter("PhysicalProductName", ObjBannerList.PhysicalProductName));

                object Response = await command.ExecuteScalarAsync();
                Result = Convert.ToInt32(Response);

            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                CloseConnection(connection);
            }
            return Result;
        }
        /// <summary>
        /// Returns every result set of GetBannerMaster in a DataSet named by Fill as Table, Table1
        /// and so on in return order, so callers must read them by that default name or by
        /// position.
        /// </summary>
        public async Task<DataSet> GetBannerProducts()
        {
            DataSet DsResult = new DataSet();
            SqlConnection connection = OpenConnection();
            try
            {
                SqlCommand command = connection.CreateCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetBannerMaster";
                using (SqlDataAdapter da = new SqlDataAdapter(command))
                {
                    da.Fill(DsResult);
                }

            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                CloseConnection(connection);
            }
            return DsResult;
        }
        /// <summary>
        /// Loads the GetBannerList result through a data reader rather than an adapter;
        /// DataTable.Load reads only the first result set, and CloseConnection runs after the rows
        /// are in the table.
        /// </summary>
        public async Task<DataTable> GetBannerList()
        {
            SqlConnection conn = OpenConnection();
            DataTable ds = new DataTable();
            try
            {
                SqlCommand cmd = conn.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "[dbo].[GetBannerList]";

                SqlDataReader dr = await cmd.ExecuteReaderAsync();
                ds.Load(dr);
            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                CloseConnection(conn);
            }
            return ds;
        }
        /// <summary>
        /// Fetches one banner by id. The argument is sent under the parameter name BannerInfoId,
        /// and an unknown id returns an empty table with the procedure's columns.
        /// </summary>
        public async Task<DataTable> GetBanner(int BannerId)
        {
            SqlConnection conn = OpenConnection();
            DataTable ds = new DataTable();
            try
            {
                SqlCommand cmd = conn.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "[dbo].[GetBanner]";
                cmd.Parameters.Add(new SqlParameter("BannerInfoId", BannerId));

                SqlDataReader dr = await cmd.ExecuteReaderAsync();
                ds.Load(dr);
            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                CloseConnection(conn);
            }
            return ds;
        }
    }
}
