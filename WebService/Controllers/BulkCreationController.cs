/*
 * Exposes Web API endpoints that take an uploaded spreadsheet, read its first sheet with
 * ExcelDataReader, and turn each data row into a user or product record. The user endpoints fill a
 * User per row, pass it to ValidateRequest and then to PostUser. PostUser checks the country
 * fields and username uniqueness, creates the user through the data layer, and sends an SMS and
 * two mails. Every rejected row becomes a CreationError in the returned BulkCreation. The product
 * endpoint instead takes a zip, saves and extracts it under configured folders, reads the first
 * .xlsx inside, and creates a Product per row using GetIdforValues, GetBoolValue and
 * ConvertToDateTimeUtils. A failing row never stops a loop; only request-level problems end a call
 * early.
 */
using DataLayer;
using ExcelDataReader;
using log4net;
using Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Dynamic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using System.Web.Http.ModelBinding;

namespace WebService.Controllers
{
    /// <summary>
    /// Excel Bulk Creation
    /// </summary>
    public class BulkCreationController : ApiController
    {
        /// <summary>
        /// The extract path
        /// </summary>
        private static readonly string extractPath = ConfigurationManager.AppSettings["extractPath"].ToString();

        /// <summary>
        /// The zip path
        /// </summary>
        private static readonly string ZipPath = ConfigurationManager.AppSettings["ZipPath"].ToString();

        /// <summary>
        /// The characters allowed in generated passwords
        /// </summary>
        private static readonly string validChars = ConfigurationManager.AppSettings["PasswordSerious"].ToString();

        /// <summary>
        /// Post Bulk Product Creation
        /// </summary>
        /// <exception cref="System.Exception"></exception>
        [HttpPost]
        public string BulkProductCreation()
        {
            // Returns a plain message string: empty when the sheet was read, otherwise a short
            // error text. A request with no uploaded file is answered with HTTP 400 instead. Only
            // the first uploaded file and the first sheet of the workbook are looked at. Unlike
            // the user endpoints, the row loop here starts at row 0.
            try
            {
                string msg = "";
                HttpResponseMessage response = null;
                HttpRequest httpRequest = HttpContext.Current.Request;
                DataSet dataSet = new DataSet();
                IExcelDataReader excelReader = null;
                HttpPostedFile file = null;
                Stream stream = null;

                if (httpRequest.Files.Count > 0)
                {

                    file = httpRequest.Files[0];
                    stream = file.InputStream;

                    if (file != null && stream != null)
                    {
                        // The reader is chosen from the file name alone, case-sensitively. "a.xls"
                        // gets the binary reader and "a.xlsx" the Open XML reader. "a.XLSX" or
                        // "a.csv" falls to the unsupported branch, and the stream is never read.
                        if (file.FileName.EndsWith(".xls"))
                            excelReader = ExcelReaderFactory.CreateBinaryReader(stream);
                        else if (file.FileName.EndsWith(".xlsx"))
                            excelReader = ExcelReaderFactory.CreateOpenXmlReader(stream);
                        else
                        {
                            msg = "The file format is not supported.";
                            return msg;
                        }

                        // AsDataSet with no configuration puts each sheet in its own table and
                        // keeps the header line as an ordinary row. The reader is closed once the
                        // tables are filled; after that only the DataSet is used.
                        dataSet = excelReader.AsDataSet();
                        excelReader.Close();

                        if (dataSet.Tables.Count > 0)
                        {
                            var dataTable = dataSet.Tables[0];
                            // Loop through for Imported existing products
                            for (int iRows = 0; iRows < dataTable.Rows.Count; iRows++)
                            {
                                string username= dataTable.Rows[iRows][0].ToString();
                                string fullname = dataTable.Rows[iRows][1].ToString();
                            }
                        }
                        else
                        {
                            msg = "Selected file is empty.";
                        }
                    }
                    else
                    {
                        msg = "Invalid File.";
                    }

                }
                else
                {
                    // No file at all is treated as a malformed request. The 400 response is thrown
                    // as an HttpResponseException, and the catch below passes it on unchanged.
                    response = Request.CreateResponse(HttpStatusCode.BadRequest);
                    throw new HttpResponseException(response);
                }

                return msg;
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get PostBulkUserCreation
        /// </summary>
        /// <returns></returns>
        [Route("api/{language_id}/BulkCreation/BulkUserCreation")]
        [HttpPost]
        public BulkCreation BulkUserCreation()
        {
            // The response object is filled on every path. It gets IsSuccess false with an
            // ErrorMessage when the request or file cannot be used, or IsSuccess true with the
            // per-row error list once the sheet has been walked. IsSuccess true only means the
            // sheet was processed, so a sheet where every row failed still returns true, with all
            // rows listed in creationError.
            BulkCreation objBulkResponse = new BulkCreation();
            try
            {
                ModelStateDictionary ObjModelStateDictionary = new ModelStateDictionary();
                List<CreationError> ObjCreationErrorList = new List<CreationError>();

                HttpRequest httpRequest = HttpContext.Current.Request;
                DataSet dataSet = new DataSet();
                IExcelDataReader excelReader = null;
                HttpPostedFile file = null;
                Stream stream = null;

                if (httpRequest.Files.Count > 0)
                {

                    file = httpRequest.Files[0];
                    stream = file.InputStream;

                    int customerId;
                    // The customer id is taken by position from the first form field, not by name,
                    // so the client must send it before any other field. A missing or non-numeric
                    // value ends the request with a 400 carrying a model error; int.TryParse
                    // returns false for null as well as for text.
                    bool isCustomerId = int.TryParse(httpRequest.Form[0], out customerId);
                    if (!isCustomerId)
                    {
                        ObjModelStateDictionary.AddModelError("CustomerId", "CustomerId should not be empty");
                        throw new HttpResponseException(Request.CreateErrorResponse(HttpStatusCode.BadRequest, ObjModelStateDictionary));
                    }

                    if (file != null && stream != null)
                    {
                        // Format selection works as in BulkProductCreation, by the case-sensitive
                        // ending of the file name. An unsupported ending returns IsSuccess false
                        // before the stream is read.
                        if (file.FileName.EndsWith(".xls"))
                            excelReader = ExcelReaderFactory.CreateBinaryReader(stream);
                        else if (file.FileName.EndsWith(".xlsx"))
                            excelReader = ExcelReaderFactory.CreateOpenXmlReader(stream);
                        else
                        {
                            objBulkResponse.IsSuccess = false;
                            objBulkResponse.ErrorMessage = "The file format is not supported.";
                            return objBulkResponse;
                        }

                        dataSet = excelReader.AsDataSet();
                        excelReader.Close();

                        if (dataSet.Tables.Count > 0)
                        {
                            // Only the first sheet is imported. The loop starts at row 1 because
                            // AsDataSet returns the header line as row 0. A sheet holding only the
                            // header produces no users and an empty error list.
                            var dataTable = dataSet.Tables[0];
                            // Loop through for Imported existing products
                            for (int iRows = 1; iRows < dataTable.Rows.Count; iRows++)
                            {
                                // Declared outside the try so the catch can reuse an error object
                                // already created by ValidateRequest or PostUser. The catch then
                                // overwrites its Error and UserName.
                                CreationError ObjCreationError = null;
                                try
                                {

                                    User objUser = new User();
                                    UserResponse objUserResponse = new UserResponse();

                                    // The sheet layout is fixed by position. Column 0 is the
                                    // username, 1 the full name, 2 the password, 3 the department,
                                    // 4 the job position, 5 the role code, and 8 to 16 the company
                                    // and invoice address data. Columns 6 and 7 are not read;
                                    // currency and language are fixed at 20 and 1 instead. Empty
                                    // cells arrive as DBNull, whose ToString gives an empty
                                    // string, so blanks become empty fields rather than nulls.
                                    objUser.UserName = dataTable.Rows[iRows][0].ToString();
                                    objUser.Name = dataTable.Rows[iRows][1].ToString();
                                    // The first name is the text before the first space of the
                                    // trimmed full name, and the last name is everything after it,
                                    // trimmed. "alpha beta gamma" gives "alpha" and "beta gamma".
                                    // A one-word name leaves LastName empty, which ValidateRequest
                                    // then rejects. Doubled spaces do no harm, since the remainder
                                    // is trimmed.
                                    objUser.FirstName = objUser.Name.Trim().Split(' ')[0];
                                    objUser.LastName = objUser.Name.Trim().Substring(objUser.FirstName.Length).Trim();
                                    objUser.Password =  dataTable.Rows[iRows][2].ToString();
                                    objUser.Department = dataTable.Rows[iRows][3].ToString();
                                    objUser.JobPosition = dataTable.Rows[iRows][4].ToString();
                                    objUser.RoleCode =  dataTable.Rows[iRows][5].ToString();
                                    objUser.CurrencyID = 20;
                                    objUser.LanguageID = 1;
                                    objUser.CompanyName =  dataTable.Rows[iRows][8].ToString();
                                    objUser.PhoneNumber =  dataTable.Rows[iRows][9].ToString();
                                    objUser.Email =  dataTable.Rows[iRows][10].ToString();
                                    objUser.EmailForInvoices =  dataTable.Rows[iRows][11].ToString();
                                    objUser.Address =  dataTable.Rows[iRows][12].ToString();
                                    objUser.Address2 =  dataTable.Rows[iRows][13].ToString();
                                    objUser.Address3 =  dataTable.Rows[iRows][14].ToString();
                                    objUser.City =  dataTable.Rows[iRows][15].ToString();
                                    objUser.PostalCode =  dataTable.Rows[iRows][16].ToString();
                                    // Country is fixed to "IN" for every imported user, so
                                    // PostUser's Country-or-CountryID check always passes for rows
                                    // from this endpoint.
                                    objUser.Country ="IN";

                                    // Column 18 says whether the delivery data equals the invoice
                                    // data. An empty cell gives false, text whose upper case is
                                    // exactly "Y" gives true, and anything else, including "YES",
                                    // gives false.
                                    bool isCheck = ((string.IsNullOrEmpty(dataTable.Rows[iRows][18].ToString()) ? 0 : dataTable.Rows[iRows][18].ToString().ToUpper() == "Y" ? 1 : 0) == 1 ? true : false);
                                    objUser.isSameAsInvoiceAddress = isCheck; 
                                    // When the flag is set, the delivery fields are copied from
                                    // the invoice fields filled in above, so those columns must be
                                    // read before this point. Only the delivery instructions still
                                    // come from the sheet, in column 28.
                                    if (isCheck)
                                    {
                                        objUser.DeliveryCompanyName = objUser.CompanyName;
                                        objUser.DeliveryPhoneNumber = objUser.PhoneNumber;
                                        objUser.DeliveryAddress = objUser.Address;
                                        objUser.DeliveryAddress2 = objUser.Address2;
                                        objUser.DeliveryAddress3 = objUser.Address3;
                                        objUser.DeliveryCity = objUser.City;
                                        objUser.DeliveryCountry = objUser.Country;
                                        objUser.DeliveryEmail = objUser.Email;
                                        objUser.DeliveryContactPerson = objUser.Name;
                                        objUser.DeliveryPostalCode = objUser.PostalCode;
                                        objUser.DeliveryInstructions =dataTable.Rows[iRows][28].ToString();

                                    }
                                    else
                                    {
                                        // Otherwise delivery data is read from columns 19 to 29.
                                        // Column 25 is not read, and DeliveryCountry is fixed to
                                        // "IN". On both branches DeliveryCountry is therefore
                                        // never empty, and PostUser's delivery-country check
                                        // passes.
                                        objUser.DeliveryCompanyName =  dataTable.Rows[iRows][19].ToString();
                                        objUser.DeliveryPhoneNumber =  dataTable.Rows[iRows][20].ToString();
                                        objUser.DeliveryAddress =  dataTable.Rows[iRows][21].ToString();
                                        objUser.DeliveryAddress2 =  dataTable.Rows[iRows][22].ToString();
                                        objUser.DeliveryAddress3 =  dataTable.Rows[iRows][23].ToString();
                                        objUser.DeliveryCity =  dataTable.Rows[iRows][24].ToString();
                                        objUser.DeliveryCountry = "IN";

                                        objUser.DeliveryEmail =  dataTable.Rows[iRows][26].ToString();
                                        objUser.DeliveryContactPerson =  dataTable.Rows[iRows][27].ToString();
                                        objUser.DeliveryPostalCode =  dataTable.Rows[iRows][29].ToString();
                                        objUser.DeliveryInstructions =  dataTable.Rows[iRows][28].ToString();
                                    }

                                    objUser.VAT = dataTable.Rows[iRows][30].ToString();
                                    // A blank reward-points cell becomes 0, which ValidateRequest
                                    // rejects because it needs a value above zero. Any other text
                                    // goes through Convert.ToDecimal. Text that is not a number
                                    // throws, and the row catch reports it as a generic login
                                    // error.
                                    objUser.RewardPoints =  (string.IsNullOrWhiteSpace(dataTable.Rows[iRows][31].ToString()) ? 0 : Convert.ToDecimal(dataTable.Rows[iRows][31]));
                                    objUser.Comment =  dataTable.Rows[iRows][32].ToString();
                                    // Column 33 follows the same rule as the delivery flag: only
                                    // "y" or "Y" gives true.
                                    objUser.IsRequireUsersApproved = (string.IsNullOrWhiteSpace(dataTable.Rows[iRows][33].ToString()) ? 0 : dataTable.Rows[iRows][33].ToString().ToUpper() == "Y" ? 1 : 0) == 1 ? true : false;
                                    objUser.isDeleted =false;

                                    // Payment, discount, EAN and first-login values are not in the
                                    // sheet. Every imported user starts with both payment methods
                                    // off, no discount, FirstLogin true and user type "U", tied to
                                    // the customer id from the form.
                                    objUser.PaymentByCard = false;
                                    objUser.PaymentByInvoice = false;
                                    objUser.DiscountPercentage = 0.0;
                                    objUser.EANNumber = string.Empty;
                                    objUser.FirstLogin = true;
                                    objUser.UserType = "U";
                                    objUser.CustomerID = customerId;
                                    // Validation runs before anything is written. A return of 1
                                    // means the row broke a rule; its error is recorded and the
                                    // loop moves to the next row without calling PostUser.
                                    if (ValidateRequest(objUser, out ObjCreationError) == 1)
                                    {
                                        ObjCreationErrorList.Add(ObjCreationError);
                                        continue;
                                    }

                                    objUserResponse = PostUser(objUser, out ObjCreationError);

                                    // PostUser marks a refusal with the text "Fail". A created
                                    // user leaves its error object unused, so only refused rows
                                    // reach the list.
                                    if (objUserResponse.Messgae == "Fail")
                                    {
                                        ObjCreationErrorList.Add(ObjCreationError);
                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    // Any exception from reading, converting or creating a row,
                                    // such as a column index past the sheet's width, becomes one
                                    // generic message keyed by the cell in column 0. The loop then
                                    // continues with the next row.
                                    if (ObjCreationError == null)
                                        ObjCreationError = new CreationError();
                                    ObjCreationError.Error = "Unable to create the login.Please try again";
                                    ObjCreationError.UserName = dataTable.Rows[iRows][0].ToString();
                                    ObjCreationErrorList.Add(ObjCreationError);
                                }
                            }
                            objBulkResponse.creationError = ObjCreationErrorList;
                            objBulkResponse.IsSuccess = true;
                        }
                        else
                        {
                            objBulkResponse.IsSuccess = false;
                            objBulkResponse.ErrorMessage = "Selected file is empty.";
                            return objBulkResponse;
                        }
                    }
                    else
                    {
                        objBulkResponse.IsSuccess = false;
                        objBulkResponse.ErrorMessage = "Invalid File.";
                        return objBulkResponse;
                    }

                }
                else
                {
                    // A request with no file returns a normal response with IsSuccess false, not
                    // the 400 thrown by BulkProductCreation.
                    objBulkResponse.IsSuccess = false;
                    objBulkResponse.ErrorMessage = "Bad Request";
                    return objBulkResponse;
                }

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return objBulkResponse;
        }

        /// <summary>
        /// Handles a different sheet layout from BulkUserCreation. It expects three form fields by
        /// position: customer id, domain name and campaign id. It generates each password instead
        /// of reading one, uses the email as the username, and fixes the role code to "User".
        /// Response building and per-row error handling follow the same rules as BulkUserCreation.
        /// </summary>
        [Route("api/{language_id}/BulkCreation/BulkUserCreationV1")]
        [HttpPost]
        public BulkCreation BulkUserCreationV1()
        {
            BulkCreation objBulkResponse = new BulkCreation();
            try
            {
                ModelStateDictionary ObjModelStateDictionary = new ModelStateDictionary();
                List<CreationError> ObjCreationErrorList = new List<CreationError>();

                HttpRequest httpRequest = HttpContext.Current.Request;
                DataSet dataSet = new DataSet();
                IExcelDataReader excelReader = null;
                HttpPostedFile file = null;
                Stream stream = null;
                int customerId;
                string DomainName = string.Empty;

                if (httpRequest.Files.Count > 0)
                {

                    file = httpRequest.Files[0];
                    stream = file.InputStream;

                    // The form fields are read by index: 0 is the customer id, 1 the domain name,
                    // 2 the campaign id. A missing or unusable value ends the request with a 400
                    // model error. A request with fewer fields than these indexes throws, and the
                    // outer catch passes that on.
                    bool isCustomerId = int.TryParse(httpRequest.Form[0], out customerId);
                    if (!isCustomerId)
                    {
                        ObjModelStateDictionary.AddModelError("CustomerId", "CustomerId should not be empty");
                        throw new HttpResponseException(Request.CreateErrorResponse(HttpStatusCode.BadRequest, ObjModelStateDictionary));
                    }

                    DomainName = httpRequest.Form[1].ToString();
                    if (string.IsNullOrWhiteSpace(DomainName))
                    {
                        ObjModelStateDictionary.AddModelError("DomainName", "DomainName should not be empty");
                        throw new HttpResponseException(Request.CreateErrorResponse(HttpStatusCode.BadRequest, ObjModelStateDictionary));
                    }

                    int CampaignId;
                    bool isCampaignId = int.TryParse(httpRequest.Form[2], out CampaignId);
                    if (!isCampaignId)
                    {
                        ObjModelStateDictionary.AddModelError("CampaignId", "CampaignId should not be empty");
                        throw new HttpResponseException(Request.CreateErrorResponse(HttpStatusCode.BadRequest, ObjModelStateDictionary));
                    }

                    if (file != null && stream != null)
                    {
                        if (file.FileName.EndsWith(".xls"))
                            excelReader = ExcelReaderFactory.CreateBinaryReader(stream);
                        else if (file.FileName.EndsWith(".xlsx"))
                            excelReader = ExcelReaderFactory.CreateOpenXmlReader(stream);
                        else
                        {
                            objBulkResponse.IsSuccess = false;
                            objBulkResponse.ErrorMessage = "The file format is not supported.";
                            return objBulkResponse;
                        }

                        dataSet = excelReader.AsDataSet();
                        excelReader.Close();

                        if (dataSet.Tables.Count > 0)
                        {
                            var dataTable = dataSet.Tables[0];
                            // Loop through for Imported existing products
                            for (int iRows = 1; iRows < dataTable.Rows.Count; iRows++)
                            {
                                CreationError ObjCreationError = null;
                                try
                                {

                                    User objUser = new User();
                                    UserResponse objUserResponse = new UserResponse();

                                    // Column 0 is the first name, 1 the last name, 2 the email, 3
                                    // the phone, 4 the reward points, 5 the company, 6 the
                                    // department, 7 the job position, 8 the work site, 9 the city,
                                    // and 13 to 17 the invoice email and address. Columns 10 to 12
                                    // are not read. Name is built as first name, a space and last
                                    // name. With both blank it is a single space, which passes
                                    // ValidateRequest's Name check, while the FirstName check
                                    // still fails.
                                    objUser.FirstName = dataTable.Rows[iRows][0].ToString().Trim();
                                    objUser.LastName = dataTable.Rows[iRows][1].ToString().Trim();
                                    objUser.Name = dataTable.Rows[iRows][0].ToString().Trim() + " " + (dataTable.Rows[iRows][1].ToString().Trim());
                                    objUser.Email = dataTable.Rows[iRows][2].ToString().Trim();
                                    // The username equals the email, so the username uniqueness
                                    // check in PostUser compares emails within the customer. An
                                    // empty email is caught first by ValidateRequest.
                                    objUser.UserName = objUser.Email;
                                    // The password is generated rather than read from the sheet,
                                    // and is later passed to the mail calls in PostUser. With the
                                    // default length of 6, CreateRandomPassword always returns six
                                    // characters, so the password check in ValidateRequest passes
                                    // for these rows.
                                    objUser.Password = CreateRandomPassword();
                                    objUser.PhoneNumber = dataTable.Rows[iRows][3].ToString().Trim();
                                    // Same rule as the first endpoint: a blank cell becomes 0 and
                                    // ValidateRequest rejects it, so every row needs a positive
                                    // number here.
                                    objUser.RewardPoints = (string.IsNullOrWhiteSpace(dataTable.Rows[iRows][4].ToString()) ? 0 : Convert.ToDecimal(dataTable.Rows[iRows][4]));
                                    objUser.CompanyName = dataTable.Rows[iRows][5].ToString().Trim();
                                    objUser.Department = dataTable.Rows[iRows][6].ToString().Trim();
                                    objUser.JobPosition = dataTable.Rows[iRows][7].ToString().Trim();
                                    objUser.RoleCode ="User";
                                    objUser.WorkSite = dataTable.Rows[iRows][8].ToString().Trim();
                                    objUser.City = dataTable.Rows[iRows][9].ToString();
                                    objUser.Country ="IN";
                                    objUser.CurrencyID = 20;
                                    objUser.LanguageID = 1;

                                    objUser.EmailForInvoices = dataTable.Rows[iRows][13].ToString();
                                    objUser.Address = dataTable.Rows[iRows][14].ToString();
                                    objUser.Address2 = dataTable.Rows[iRows][15].ToString();
                                    objUser.Address3 = dataTable.Rows[iRows][16].ToString();
                                    objUser.PostalCode = dataTable.Rows[iRows][17].ToString();

                                    // Column 18 and the delivery columns 19 to 29 keep the same
                                    // positions and rules as in the first layout.
                                    bool isCheck = ((string.IsNullOrEmpty(dataTable.Rows[iRows][18].ToString()) ? 0 : dataTable.Rows[iRows][18].ToString().ToUpper() == "Y" ? 1 : 0) == 1 ? true : false);
                                    objUser.isSameAsInvoiceAddress = isCheck;
                                    if (isCheck)
                                    {
                                        objUser.DeliveryCompanyName = objUser.CompanyName;
                                        objUser.DeliveryPhoneNumber = objUser.PhoneNumber;
                                        objUser.DeliveryAddress = objUser.Address;
                                        objUser.DeliveryAddress2 = objUser.Address2;
                                        objUser.DeliveryAddress3 = objUser.Address3;
                                        objUser.DeliveryCity = objUser.City;
                                        objUser.DeliveryCountry = objUser.Country;
                                        objUser.DeliveryEmail = objUser.Email;
                                        objUser.DeliveryContactPerson = objUser.Name;
                                        objUser.DeliveryPostalCode = objUser.PostalCode;
                                        objUser.DeliveryInstructions = dataTable.Rows[iRows][28].ToString();

                                    }
                                    else
                                    {
                                        objUser.DeliveryCompanyName = dataTable.Rows[iRows][19].ToString();
                                        objUser.DeliveryPhoneNumber = dataTable.Rows[iRows][20].ToString();
                                        objUser.DeliveryAddress = dataTable.Rows[iRows][21].ToString();
                                        objUser.DeliveryAddress2 = dataTable.Rows[iRows][22].ToString();
                                        objUser.DeliveryAddress3 = dataTable.Rows[iRows][23].ToString();
                                        objUser.DeliveryCity = dataTable.Rows[iRows][24].ToString();
                                        objUser.DeliveryCountry = "IN";

                                        objUser.DeliveryEmail = dataTable.Rows[iRows][26].ToString();
                                        objUser.DeliveryContactPerson = dataTable.Rows[iRows][27].ToString();
                                        objUser.DeliveryInstructions = dataTable.Rows[iRows][28].ToString();
                                        objUser.DeliveryPostalCode = dataTable.Rows[iRows][29].ToString();
                                    }

                                    objUser.VAT = dataTable.Rows[iRows][30].ToString();
                                    // Columns 30 to 32 hold VAT, PAN and the approval flag. Column
                                    // 32 gives true only for "y" or "Y".
                                    objUser.PanNumer = dataTable.Rows[iRows][31].ToString();
                                    objUser.IsRequireUsersApproved = (string.IsNullOrWhiteSpace(dataTable.Rows[iRows][32].ToString()) ? 0 : dataTable.Rows[iRows][32].ToString().ToUpper() == "Y" ? 1 : 0) == 1 ? true : false;
                                    objUser.isDeleted = false;

                                    objUser.PaymentByCard = false;
                                    objUser.PaymentByInvoice = false;
                                    objUser.DiscountPercentage = 0.0;
                                    objUser.EANNumber = string.Empty;
                                    objUser.FirstLogin = true;
                                    objUser.UserType = "U";
                                    objUser.CustomerID = customerId;
                                    // Campaign and domain come from the form, not the sheet, so
                                    // every row in one upload gets the same pair. The domain is
                                    // also handed to both mail calls in PostUser.
                                    objUser.CampaignId = CampaignId;
                                    objUser.DomainName = DomainName;

                                    if (ValidateRequest(objUser, out ObjCreationError) == 1)
                                    {
                                        ObjCreationErrorList.Add(ObjCreationError);
                                        continue;
                                    }

                                    objUserResponse = PostUser(objUser, out ObjCreationError);

                                    if (objUserResponse.Messgae == "Fail")
                                    {
                                        ObjCreationErrorList.Add(ObjCreationError);
                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    if (ObjCreationError == null)
                                        ObjCreationError = new CreationError();
                                    ObjCreationError.Error = "Unable to create the login.Please try again";
                                    // The generic error is keyed by column 0, which in this layout
                                    // holds the first name.
                                    ObjCreationError.UserName = dataTable.Rows[iRows][0].ToString();
                                    ObjCreationErrorList.Add(ObjCreationError);
                                }
                            }
                            objBulkResponse.creationError = ObjCreationErrorList;
                            objBulkResponse.IsSuccess = true;
                        }
                        else
                        {
                            objBulkResponse.IsSuccess = false;
                            objBulkResponse.ErrorMessage = "Selected file is empty.";
                            return objBulkResponse;
                        }
                    }
                    else
                    {
                        objBulkResponse.IsSuccess = false;
                        objBulkResponse.ErrorMessage = "Invalid File.";
                        return objBulkResponse;
                    }

                }
                else
                {
                    objBulkResponse.IsSuccess = false;
                    objBulkResponse.ErrorMessage = "Bad Request";
                    return objBulkResponse;
                }

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return objBulkResponse;
        }

        /// <summary>
        /// Creates one user after three checks and stops at the first that fails. It needs a
        /// country given by name or id, a delivery country given by name or id, and a username not
        /// yet used for the same customer id. A failure fills ObjCreationError.Error and returns a
        /// response whose Messgae is "Fail", which the bulk loops test for. SupplierID,
        /// UndersupplierID and KYCStatus are reset before creation, whatever the caller set.
        /// </summary>
        public UserResponse PostUser(User user, out CreationError ObjCreationError)
        {
            UserResponse response = new UserResponse();
            ObjCreationError = new CreationError();
            ModelStateDictionary ObjModelStateDictionary = new ModelStateDictionary();

            // The error object gets the username up front, so each later failure only sets the
            // message text.
            ObjCreationError.UserName = user.UserName;
            if (user != null)
            {
                if (string.IsNullOrWhiteSpace(user.Country) && !user.CountryID.HasValue)
                {
                    ObjCreationError.Error = "Either Country or CountryID field is required.";
                    response.Messgae = "Fail";
                    return response;
                }


                if (string.IsNullOrWhiteSpace(user.DeliveryCountry) && !user.DeliveryCountryID.HasValue)
                {
                    ObjCreationError.Error = "Either DeliveryCountry or DeliveryCountryID field is required.";
                    response.Messgae = "Fail";
                    return response;
                }


                // first, we check whether the user is UNIQUE - if not, we return error
                if (!(new Users()).isUsernameCustomerPairUnique(user.UserName,user.CustomerID))
                {
                    ObjCreationError.Error = "User with this username already exists on this web shop. Please enter different username.";
                    response.Messgae = "Fail";
                    return response;
                }

                user.SupplierID = null;
                user.UndersupplierID = null;
                user.KYCStatus = false;
                // createUser returns the new user's id, stored in UserID. A value of zero or below
                // skips all notifications.
                response.UserID = (new Users()).createUser(user);

                if (response.UserID > 0)
                {
                    // Notifications follow only a positive id. The SMS goes to the user's phone
                    // number with the template key "RegistrationCompletion".
                    new SMSController().SMSSend(user.PhoneNumber, "RegistrationCompletion", user.LanguageCode, user.CustomerID);

                    // SendMailToUser returns a Task that is kept in a local and not awaited, so
                    // PostUser moves on to the second mail without waiting. This call passes "en"
                    // as its language, while SendUserMail below passes user.LanguageCode.
                    Task userMail = new UsersController().SendMailToUser(
                        user.UserName,
                        user.Password,
                        user.Email,
                        user.CompanyName,
                        "en",
                        user.CustomerID,
                        user.CustomerTheme,
                        user.DomainName,
                        true);

                    // The second mail uses the "ChildRegister_Success" template. Both mail calls
                    // receive the same username, password, email and domain.
                    new UsersController().SendUserMail(
                    user.UserName,
                    user.Password,
                    user.Email,
                    user.CompanyName,
                    user.LanguageCode,
                    user.CustomerID,
                    user.CustomerTheme,
                    user.DomainName,
                    true,
                    user.IsParentShop,
                    "ChildRegister_Success",
                    false);


                }
            }

            return response;
        }

        /// <summary>
        /// Checks a filled User against the import rules in a fixed order. It returns 1 at the
        /// first rule broken, with its message in ObjCreationError, or 0 when all pass. Order
        /// matters because only the first failure is reported: a row missing both email and phone
        /// reports only the email. Reward points must be above zero, not just present. Any
        /// exception inside, for example from a null user, is turned into a generic message and
        /// also returns 1.
        /// </summary>
        public int ValidateRequest(User user, out CreationError ObjCreationError)
        {
            ObjCreationError = new CreationError();
            try
            {
                ObjCreationError.UserName = user.UserName;
                if (string.IsNullOrEmpty(user.Email))
                {
                    ObjCreationError.Error = "Email Number Should Not be Empty";
                    return 1;
                }

                if (string.IsNullOrEmpty(user.Name))
                {
                    ObjCreationError.Error = "Name Should Not be Empty";
                    return 1;
                }

                if (string.IsNullOrEmpty(user.FirstName))
                {
                    ObjCreationError.Error = "FirstName Should Not be Empty";
                    return 1;
                }

                if (string.IsNullOrEmpty(user.LastName))
                {
                    ObjCreationError.Error = "LastName Should Not be Empty";
                    return 1;
                }
                if (string.IsNullOrEmpty(user.PhoneNumber))
                {
                    ObjCreationError.Error = "PhoneNumber Should Not be Empty";
                    return 1;
                }
                if (user.RewardPoints == null || user.RewardPoints <= 0)
                {
                    ObjCreationError.Error = "RewardPoints Should Not be Empty";
                    return 1;
                }

                if (string.IsNullOrEmpty(user.RoleCode))
                {
                    ObjCreationError.Error = "Role Should Not be Empty";
                    return 1;
                }
                if (string.IsNullOrEmpty(user.Password))
                {
                    ObjCreationError.Error = "Unable to generate Password";
                    return 1;
                }

            }
            catch (System.Exception)
            {
                ObjCreationError.Error = "Unble to Validate the Request.Please try after sometime";
                return 1;
            }
            return 0;


        }

        /// <summary>
        /// Builds a password of the given length from the characters configured in validChars. Each
        /// character is drawn from a fresh 4-byte value of the cryptographic generator, read as an
        /// unsigned integer and reduced modulo the set size. With 62 allowed characters, a drawn
        /// value of 1000 picks index 1000 % 62 = 8. An empty configured set makes the modulo divide
        /// by zero and throw.
        /// </summary>
        private static string CreateRandomPassword(int length = 6)
        {
            char[] chars = new char[length];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                // One buffer serves every character; GetBytes overwrites all four bytes on each
                // pass.
                byte[] buffer = new byte[4];
                for (int i = 0; i < length; i++)
                {
                    random.GetBytes(buffer);
                    chars[i] = validChars[(int)(BitConverter.ToUInt32(buffer, 0) % (uint)validChars.Length)];
                }
            }

            return new string(chars);
        }

        // POST api/{language_id}/BulkProduct
        /// <summary>
        /// Get the BulkProductAsync
        /// </summary>
        /// <exception cref="System.Exception"></exception>
        [HttpPost]
        [Route("api/{language_id}/BulkProduct")]
        public async Task<BulkCreation> BulkProductAsync()
        {
            // Imports products from an uploaded zip rather than a bare spreadsheet. Each call gets
            // its own timestamp, down to ten-thousandths of a second, used both for the saved zip
            // name and for the extraction folder. For a stamp S, the zip is extractPath + S +
            // ".zip" and the folder is ZipPath + S. Both configured paths are joined by plain
            // concatenation, so each must end with a directory separator. The body contains no
            // await, so the whole import finishes before the returned task completes.
            BulkCreation objBulkResponse = new BulkCreation();
            try
            {
                ModelStateDictionary ObjModelStateDictionary = new ModelStateDictionary();
                List<CreationError> ObjCreationErrorList = new List<CreationError>();
                HttpRequest httpRequest = HttpContext.Current.Request;
                DataSet dataSet = new DataSet();
                IExcelDataReader excelReader = null;
                HttpPostedFile file = null;
                Stream stream = null;
                int supplierId;
                bool isSupplierId;
                int CreatedByCustomerID = 0;
                bool isCreatedByCustomerID;
                string toDayDateTime = DateTime.Now.ToString("yyyyMMddHHmmssffff");
                string zipPath = string.Format("{0}{1}.zip", extractPath, toDayDateTime);
                string folderName = string.Format("{0}{1}", ZipPath, toDayDateTime);

                // Both folders are created before the upload is checked, so a request without a
                // file still leaves an empty timestamped folder.
                if (!System.IO.Directory.Exists(folderName))
                {
                    System.IO.Directory.CreateDirectory(folderName);
                }

                if (!System.IO.Directory.Exists(extractPath))
                {
                    System.IO.Directory.CreateDirectory(extractPath);
                }

                if (httpRequest.Files.Count > 0)
                {
                    file = httpRequest.Files[0];
                    // The upload is written to disk and unpacked before the form fields are
                    // checked. ExtractToDirectory throws if the upload is not a valid zip, and
                    // that exception ends the request through the outer catch.
                    file.SaveAs(zipPath);
                    ZipFile.ExtractToDirectory(zipPath, folderName);
                    // The supplier id comes from the first form field and is passed to every
                    // GetIdforValues lookup; a non-numeric value ends the call with a 400.
                    // CreatedByCustomerID below is parsed from the same first field, so both ids
                    // hold the same number.
                    isSupplierId = int.TryParse(httpRequest.Form[0], out supplierId);
                    if (!isSupplierId)
                    {
                        ObjModelStateDictionary.AddModelError("CustomerId", "CustomerId should not be empty");
                        throw new HttpResponseException(Request.CreateErrorResponse(HttpStatusCode.BadRequest, ObjModelStateDictionary));
                    }

                    isCreatedByCustomerID = int.TryParse(httpRequest.Form[0], out CreatedByCustomerID);
                    if (!isCreatedByCustomerID)
                    {
                        ObjModelStateDictionary.AddModelError("CreatedByCustomerID", "CreatedByCustomerID should not be empty");
                        throw new HttpResponseException(Request.CreateErrorResponse(HttpStatusCode.BadRequest, ObjModelStateDictionary));
                    }


                    // Only the top level of the extracted folder is searched, and only the first
                    // .xlsx returned is imported. A zip whose workbook sits in a subfolder or has
                    // another extension gets "Invalid File."
                    string[] xls = Directory.GetFiles(folderName, "*.xlsx");
                    if (xls.Length == 0)
                    {
                        objBulkResponse.IsSuccess = false;
                        objBulkResponse.ErrorMessage = "Invalid File.";
                        return objBulkResponse;
                    }
                    // The workbook is read from the extracted copy, not from the upload stream.
                    FileStream objFileStream = new FileStream(xls[0], FileMode.Open, FileAccess.ReadWrite);
                    if (file != null)
                    {

                        if (xls[0].EndsWith(".xlsx"))
                            excelReader = ExcelReaderFactory.CreateOpenXmlReader(objFileStream);
                        else
                        {
                            objBulkResponse.IsSuccess = false;
                            objBulkResponse.ErrorMessage = "The file format is not supported.";
                            return objBulkResponse;
                        }

                        dataSet = excelReader.AsDataSet();
                        excelReader.Close();

                        if (dataSet.Tables.Count > 0)
                        {
                            // Row 0 is the header line, so products start at row 1. Columns are
                            // fixed by position up to column 55, the video link. A sheet narrower
                            // than that fails on every row, and each failure is caught per row.
                            var dataTable = dataSet.Tables[0];
                            // Loop through for Imported existing products
                            for (int iRows = 1; iRows < dataTable.Rows.Count; iRows++)
                            {
                                CreationError ObjCreationError = null;
                                try
                                {
                                    var product = new Product();
                                    // GetIdforValues turns sheet text into ids by key, with
                                    // supplierId passed as the id argument. The key is "S" here
                                    // for the supplier, "C" for the two currencies, "U" for the
                                    // unit and "UI" for the creating user.
                                    product.SupplierID = GetIdforValues(dataTable.Rows[iRows][19].ToString().Trim(), "S", supplierId);
                                    product.ProductIdManual = dataTable.Rows[iRows][10].ToString().Trim();
                                    product.isImported = false;
                                    product.UndersupplierProductID = dataTable.Rows[iRows][25].ToString().Trim();
                                    // Flags go through GetBoolValue, so only the word "yes", in
                                    // any letter case, sets them; "Y" or "true" leave them false.
                                    product.VisibleOnLinkNetwork = GetBoolValue(dataTable.Rows[iRows][43].ToString().Trim());
                                    // Supplier and Packeg info
                                    product.MinimumOrder = Convert.ToInt32(dataTable.Rows[iRows][20].ToString().Trim());
                                    product.MinimumProductionOrder = Convert.ToInt32(dataTable.Rows[iRows][21].ToString().Trim());
                                    product.DeliveryWeeksFrom = Convert.ToInt32(dataTable.Rows[iRows][14].ToString().Trim());
                                    product.DeliveryWeeksTo = Convert.ToInt32(dataTable.Rows[iRows][15].ToString().Trim());
                                    product.ImageName = dataTable.Rows[iRows][54].ToString().Trim();
                                    product.LinkToVideo = dataTable.Rows[iRows][55].ToString().Trim();
                                    product.PiecesPerUnit = Convert.ToInt32(dataTable.Rows[iRows][26].ToString().Trim());
                                    product.FixedUnits = GetBoolValue(dataTable.Rows[iRows][27].ToString().Trim());
                                    product.UnitWeight = Convert.ToDouble(dataTable.Rows[iRows][31].ToString().Trim());
                                    product.UnitHeight = Convert.ToDouble(dataTable.Rows[iRows][16].ToString().Trim());
                                    product.UnitWidth = Convert.ToDouble(dataTable.Rows[iRows][17].ToString().Trim());
                                    product.UnitDepth = Convert.ToDouble(dataTable.Rows[iRows][18].ToString().Trim());
                                    product.UnitsPerCarton = Convert.ToInt32(dataTable.Rows[iRows][28].ToString().Trim());
                                    product.CartonWeight = Convert.ToDouble(dataTable.Rows[iRows][29].ToString().Trim());
                                    product.CartonHeight = Convert.ToDouble(dataTable.Rows[iRows][22].ToString().Trim());
                                    product.CartonWidth = Convert.ToDouble(dataTable.Rows[iRows][23].ToString().Trim());
                                    product.CartonDepth = Convert.ToDouble(dataTable.Rows[iRows][24].ToString().Trim());
                                    product.UnitsOnPallet = Convert.ToInt32(dataTable.Rows[iRows][30].ToString().Trim());
                                    product.CurrencyID = GetIdforValues(dataTable.Rows[iRows][36].ToString().Trim(), "C", supplierId);
                                    product.PrintPricesCurrencyID = GetIdforValues(dataTable.Rows[iRows][37].ToString().Trim(), "C", supplierId);
                                    // Date columns go through ConvertToDateTimeUtils. An empty
                                    // cell yields DateTime.MinValue rather than null, and a badly
                                    // shaped value throws and skips the row. Column 48 feeds both
                                    // VisibleDate and ProductNewEndDate.
                                    product.VisibleDate = ConvertToDateTimeUtils(dataTable.Rows[iRows][48].ToString().Trim());
                                    product.DiscontinuedDate = ConvertToDateTimeUtils(dataTable.Rows[iRows][50].ToString().Trim());
                                    product.UpdateReminderDate = ConvertToDateTimeUtils(dataTable.Rows[iRows][53].ToString().Trim());
                                    // Sketch, sample, inspection, stock and several end-date
                                    // fields are not in the sheet. They are set to false or null
                                    // for every imported product.
                                    product.AllowOrderSketch = false;
                                    product.SketchPrice = null;
                                    product.AllowOrderSampleWithoutLogo = false;
                                    product.SampleWithoutLogoPrice = null;
                                    product.SampleWithoutLogoDeliveryDays = null;
                                    product.AllowOrderSampleWithLogo = false;
                                    product.SampleWithLogoPrice = null;
                                    product.SampleWithLogoDeliveryDays = null;
                                    product.InspectionFee = null;
                                    product.isInternalStockProduct = GetBoolValue(dataTable.Rows[iRows][12].ToString().Trim());
                                    product.StockBalance = null;
                                    product.StockBalanceAlert = null;
                                    product.OnStockFromDate = null;
                                    product.NextShipmentDate = null;
                                    product.NextShipmentStockBalance = null;
                                    product.ProductNewEndDate = ConvertToDateTimeUtils(dataTable.Rows[iRows][48].ToString().Trim());
                                    product.ProductFeaturedEndDate = ConvertToDateTimeUtils(dataTable.Rows[iRows][51].ToString().Trim());
                                    product.ProductHotDealEndDate = null;
                                    product.ProductDiscountEndDate = ConvertToDateTimeUtils(dataTable.Rows[iRows][49].ToString().Trim());
                                    product.ProductDiscountPercentage = Convert.ToInt32(dataTable.Rows[iRows][52].ToString().Trim());
                                    product.ChristmasGiftEndDate = null;
                                    product.ExpressDeliveryEndDate = null;
                                    product.NewsEndDate = null;
                                    product.SpecialOffersEndDate = null;
                                    product.isIndexedBySearchEngines = GetBoolValue(dataTable.Rows[iRows][46].ToString().Trim());
                                    product.ProductUnitID = GetIdforValues(dataTable.Rows[iRows][32].ToString().Trim(), "U", supplierId);
                                    product.isExpressOrderEnabled = GetBoolValue(dataTable.Rows[iRows][45].ToString().Trim());
                                    product.isTransportationFree = GetBoolValue(dataTable.Rows[iRows][40].ToString().Trim());
                                    product.DisableTransportationCostCalculation = GetBoolValue(dataTable.Rows[iRows][44].ToString().Trim());
                                    product.isTransportationHandlingCostFree = GetBoolValue(dataTable.Rows[iRows][41].ToString().Trim());
                                    product.TransportationOriginCountryCode = GetCodeforValues(dataTable.Rows[iRows][37].ToString().Trim(), "T");
                                    product.isVolumeItem = GetBoolValue(dataTable.Rows[iRows][47].ToString().Trim());
                                    // The creating user is looked up with key "UI" from the
                                    // supplier id itself, not from a sheet cell.
                                    product.CreatedByUserID = GetIdforValues(supplierId.ToString(), "UI", supplierId);
                                    product.isDeleted = GetBoolValue(dataTable.Rows[iRows][39].ToString().Trim());
                                    product.HSCode = dataTable.Rows[iRows][2].ToString().Trim();
                                    product.CountryOfOrigin = dataTable.Rows[iRows][5].ToString().Trim();
                                    product.CreatedByCustomerID = CreatedByCustomerID;
                                    // ProductBulkUploadID is the constant 1 for every product from
                                    // every upload.
                                    product.ProductBulkUploadID = 1;
                                    // Translations
                                    product.Translations = new List<Translation>();
                                    // The nine text fields are stored as translations with
                                    // TranslationID 1, language id 1 and code "en". Columns 1, 3
                                    // to 7 and 9 to 11 supply the values. Column 5 is written both
                                    // as CountryOfOrigin and as the OriginCountry translation.
                                    product.Translations.Add(new Translation { TranslationID = 1, LanguageID = 1, LanguageCode = "en", ObjectType = "Products", PropertyName = "ProductName", PropertyValue = dataTable.Rows[iRows][1].ToString().Trim() });
                                    product.Translations.Add(new Translation { TranslationID = 1, LanguageID = 1, LanguageCode = "en", ObjectType = "Products", PropertyName = "ProductH1Name", PropertyValue = dataTable.Rows[iRows][3].ToString().Trim() });
                                    product.Translations.Add(new Translation { TranslationID = 1, LanguageID = 1, LanguageCode = "en", ObjectType = "Products", PropertyName = "ProductDescription", PropertyValue = dataTable.Rows[iRows][4].ToString().Trim() });
                                    product.Translations.Add(new Translation { TranslationID = 1, LanguageID = 1, LanguageCode = "en", ObjectType = "Products", PropertyName = "OriginCountry", PropertyValue = dataTable.Rows[iRows][5].ToString().Trim() });
                                    product.Translations.Add(new Translation { TranslationID = 1, LanguageID = 1, LanguageCode = "en", ObjectType = "Products", PropertyName = "ProductMetaDescription", PropertyValue = dataTable.Rows[iRows][6].ToString().Trim() });
                                    product.Translations.Add(new Translation { TranslationID = 1, LanguageID = 1, LanguageCode = "en", ObjectType = "Products", PropertyName = "Material", PropertyValue = dataTable.Rows[iRows][7].ToString().Trim() });
                                    product.Translations.Add(new Translation { TranslationID = 1, LanguageID = 1, LanguageCode = "en", ObjectType = "Products", PropertyName = "ProductCardLabel", PropertyValue = dataTable.Rows[iRows][9].ToString().Trim() });
                                    product.Translations.Add(new Translation { TranslationID = 1, LanguageID = 1, LanguageCode = "en", ObjectType = "Products", PropertyName = "ImageAlternativeText", PropertyValue = dataTable.Rows[iRows][10].ToString().Trim() });
                                    product.Translations.Add(new Translation { TranslationID = 1, LanguageID = 1, LanguageCode = "en", ObjectType = "Products", PropertyName = "AdditionalData", PropertyValue = dataTable.Rows[iRows][11].ToString().Trim() });
                                    // Each product is created as soon as its row is built, so a
                                    // failure on a later row does not undo earlier ones.
                                    new Products().createProduct(product);
                                    product = null;
                                    
                                }
                                catch (Exception ex)
                                {
                                    // The error carries only the generic text, with no username or
                                    // row number. The response shows how many rows failed but not
                                    // which ones.
                                    if (ObjCreationError == null)
                                        ObjCreationError = new CreationError();
                                    ObjCreationError.Error = "Unable to find the value.Please try again";
                                    ObjCreationErrorList.Add(ObjCreationError);
                                }
                            }
                            // As in the user imports, IsSuccess is true once the sheet has been
                            // walked, even if every row ended in the error list.
                            objBulkResponse.creationError = ObjCreationErrorList;
                            objBulkResponse.IsSuccess = true;
                            dataTable = null;
                        }
                        else
                        {
                            objBulkResponse.IsSuccess = false;
                            // These failure branches do not return at once, unlike the user
                            // endpoints; they fall through to the final return.
                            objBulkResponse.ErrorMessage = "Selected file is empty.";
                        }
                    }
                    else
                    {
                        objBulkResponse.IsSuccess = false;
                        objBulkResponse.ErrorMessage = "Invalid File.";
                    }
                    xls = null;
                    objFileStream = null;
                }
                else
                {
                    objBulkResponse.IsSuccess = false;
                    objBulkResponse.ErrorMessage = "Bad Request";
                }
                ObjModelStateDictionary = null;
                ObjCreationErrorList = null;
                httpRequest = null;
                dataSet = null;
                excelReader = null;
                file = null;
                stream = null;
                toDayDateTime = null;
                zipPath = null;
                folderName = null;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return objBulkResponse;
        }

        /// <summary>
        /// Delegates the lookup to the data layer's Products class, creating a new Products
        /// instance on every call.
        /// </summary>
        private static int GetIdforValues(string Name, string Key, int CustomerId)
        {
            return new Products().GetIdforValues(Name, Key, CustomerId);
        }

        private static string GetCodeforValues(string Name, string Key)
        {
            return string.Empty;
        }
        /// <summary>
        /// Returns true only when the text, lowered with ToLower, equals "yes". Everything else,
        /// including "y", "true" and the empty string, gives false.
        /// </summary>
        private static bool GetBoolValue(string value)
        {
            bool flag = false;
            if (value.ToLower() == "yes")
            {
                flag = true;
            }
            else
            {
                flag = false;
            }

            return flag;
        }
        /// <summary>
        /// Converts to datetimeutils.
        /// </summary>
        /// <param name="stdate">The stdate.</param>
        /// <returns>DateTime.</returns>
        public static DateTime ConvertToDateTimeUtils(string stdate)
        {
            // Null or empty input returns default(DateTime), which is DateTime.MinValue, instead
            // of throwing.
            DateTime dtDate = default(DateTime);
            try
            {
                if (!string.IsNullOrEmpty(stdate))
                {
                    // A ten-character value is read as day, month and year at fixed positions:
                    // two, two and four characters with any single separator between them.
                    // "DD/MM/YYYY" is rearranged to "YYYY-MM-DD" and then parsed by
                    // Convert.ToDateTime.
                    if (stdate.Length == 10)
                    {
                        stdate = stdate.Substring(6, 4) + "-" + stdate.Substring(3, 2) + "-" + stdate.Substring(0, 2);
                        dtDate = Convert.ToDateTime(stdate);
                    }
                    else
                    {
                        // Any other length is taken as a date, a space and a time. The date part
                        // is rearranged the same way and the text after the first space is
                        // appended. A value with no space makes dateSplit[1] throw, and one
                        // shorter than ten characters makes Substring throw. The catch rethrows,
                        // so the caller's row handler sees the error. Anything after a second
                        // space is dropped.
                        string[] dateSplit = stdate.Split(' ');
                        stdate = stdate.Substring(6, 4) + "-" + stdate.Substring(3, 2) + "-" + stdate.Substring(0, 2);
                        dtDate = Convert.ToDateTime(stdate + " " + dateSplit[1]);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return dtDate;
        }


    }
}
