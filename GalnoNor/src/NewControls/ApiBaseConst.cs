/*
 * Holds the shared constants for talking to the server API: command codes and the masks that split
 * them, status codes, the JSON property names used in a request's or response's container, and the
 * request and response envelope keys. The command codes step by 256, so each lives in bits 8 to 13
 * and leaves the low byte free; masking with CMD_MASK keeps bits 8 to 13 and masking with CID_MASK
 * keeps bits 0 to 7. For example, 1029 gives 1024 (CMD_FIND) and 5.
 */
using System;

namespace GalnoNor.NewControls
{
    public class ApiBaseConst
    {

        public const int CMD_NEW = 256;
        public const int CMD_UPDATE = 512;
        public const int CMD_DELETE = 768;
        public const int CMD_FIND = 1024;
        public const int CMD_LIST = 1280;
        public const int CMD_QUERY = 1536;
        public const int CMD_GET_FIELDS = 1792;
        public const int CMD_SET_FIELDS = 2048;
        public const int CMD_GET_COUNT = 2304;
        public const int CMD_GET_DETAILS = 2560;
        /// <summary>
        /// 16128 is 0x3F00, so it keeps every command code from 0x100 to 0xB00 and drops the low
        /// byte and the flag bits above 0x3FFF.
        /// </summary>
        public const int CMD_MASK = 16128;
        public const int CID_MASK = 255;
        // Command group masks and flags
        public const int CMD_REMOTE_FLAG = 32768;
        public const int CMD_GENERIC_FLAG = 16384;
        public const int CMD_SERVER_FLAG = 12288;
        /// <summary>
        /// The value is 0xB00, one step above CMD_GET_DETAILS, so it lies outside the CMD_FIRST to
        /// CMD_LAST range defined below.
        /// </summary>
        public const int CMD_LISTFORPARTIALDATA = 2816;
        public const int CMD_REMOTE = CMD_REMOTE_FLAG;
        public const int CMD_REMOTE_MASK = CMD_REMOTE_FLAG;
        public const int CMD_GENERIC = CMD_GENERIC_FLAG;
        public const int CMD_GENERIC_MASK = CMD_GENERIC_FLAG;
        public const int CMD_SERVER = CMD_SERVER_FLAG;
        public const int CMD_SERVER_MASK = CMD_SERVER_FLAG;
        public const int CMD_FIRST = CMD_NEW;
        public const int CMD_LAST = CMD_GET_DETAILS;
        public const int CID_FIRST = 0;
        public const int CID_LAST = CID_MASK;

        //Status code 
        public const int STATUS_OK = 0;
        public const int STATUS_SUCCESS = 0;
        public const int ERROR_SUCCESS = 0;
        public const int ERROR_INVALID_STRUCT = -1;
        public const int ERROR_UNAUTHORIZED_FUNCTION = -2;
        public const int ERROR_INVALID_PARAMETER = -3;
        public const int ERROR_INVALID_API_PROPERTY = -4;
        public const int ERROR_INVALID_FUNCTION = -5;
        public const int ERROR_RELOGIN_REQUIRED = -6;
        public const int ERROR_LOGIN_REQUIRED = -7;
        public const int ERROR_NOT_FOUND = -8;
        public const int ERROR_ALREADY_EXISTS = -9;
        public const int ERROR_ACCESS_DENIED = -2;
        public const int ERROR_LICENSEKEY_EXPIRED = -10;
        public const int ERROR_ACCOUNT_BANNED = -11;
        public const int ERROR_LICENSEKEY_REQUIRED = -12;
        public const int ERROR_SERVICE_UNAVAILABLE = -13;
        public const int ERROR_INVALID_REQUEST = -14;
        public const int ERROR_LICENSEKEY_ALDREADY_REGISTERED = -15;
        public const int ERROR_INVALID_USERNAME_OR_PASSWORD = -16;
        public const int ERROR_MACHINEKEY_INVALID = -17;
        public const int ERROR_ALREADY_LOGGEDIN = -9;
        public const int ERROR_INTERNAL_SERVER_EXCEPTION = -98;
        public const int ERROR_NOT_IMPLEMENTED = -99;

        /// <summary>
        /// It lies below the built-in codes, which end at -99.
        /// </summary>
        public const int USER_ERROR_BASE = -100;

        // Different pre-defined properties which can be used in JSON object which is sent to the API or and its response.
        public const String API_BINDINGS_PROPERTY = "Bindings";
        public const String API_FIELDS_PROPERTY = "Fields";
        public const String API_OFFSET_PROPERTY   = "Offset";
        public const String API_COUNT_PROPERTY = "Count";
        public const String API_QUERYTEXT_PROPERTY = "QueryText";
        public const String API_FLAGS_PROPERTY = "Flags";
        public const String API_APPLY_PROPERTY = "Apply";
        public const String API_PARAMETERS_PROPERTY = "Parameters";
        public const String API_EXDATA_PROPERTY = "ExData";
        public const String API_SESSIONKEY_PROPERTY = "SessionKey";
        public const String API_LOGINTYPE_PROPERTY = "LoginType";
        public const String API_PASSWORD_PROPERTY = "Password";
        public const String API_IDENTITY_PROPERTY = "Identity";
        public const String API_IDENTIFIER_PROPERTY = "Identifier";
        public const String API_CARD_PROPERTY = "Card";
        public const String API_PICTUREDATA_PROPERTY = "Pic";
        public const String API_TYPEID_PROPERTY = "TypeId";
        public const String API_STATECODE_PROPERTY = "StateCode";
        public const String API_COUNTRYCODE_PROPERTY = "CountryCode";
        public const String API_COMPANYCODE_PROPERTY = "CompanyCode";
        public const String API_DEALERCODE_PROPERTY = "DealerCode";
        public const String API_BLOCKID_PROPERTY = "BlockId";
        public const String API_OWNERID_PROPERTY = "OwnerId";
        public const String API_TOTALPOINT_PROPERTY = "TotalPoint";
        public const String API_COMPANY_PROPERTY = "Company";
        public const String API_CUSTOMER_PROPERTY = "Customer";
        public const String API_RECORD_PROPERTY = "Record";
        public const String API_SCHOOL_PROPERTY = "School";
        public const String API_LICENSEKEY_PROPERTY = "LicenseKey";
        public const String API_MACHINEKEY_PROPERTY = "MachineKey";
        public const String API_BEGINTIME_PROPERTY = "BeginTime";
        public const String API_ENDTIME_PROPERTY = "EndTime";
        public const String API_CLASSROOM_PROPERTY = "Classroom";
        public const String API_LESSON_PROPERTY = "Lesson";
        public const String API_DAYOFWEEK_PROPERTY = "DayOfWeek";
        public const String API_IMAGE_PROPERTY = "Image";
        public const String API_ALWAYSOPEN_PROPERTY = "AlwaysOpen";
        public const String API_PARTIALDATA_PROPERTY = "PartialData";
        public const String API_ORDERFIELDS_PROPERTY = "OrderFields"; 
        public const String API_ORDERDIRECTION_PROPERTY = "OrderDirection";
        public const String API_IMAGEFILENAME_PROPERTY = "ImageFileName";
        public const String API_DATA_PROPERTY = "Data";       
        public const String API_IMAGETYPE_PROPERTY = "ImageType";
        public const String API_PARTIALNAME_PROPERTY = "PartialName";
        public const String API_TEXTLENGTH_PROPERTY = "TextLength";
        public const String API_KEY_PROPERTY = "Key";
        public const String API_TYPE_PROPERTY = "Type";
        public const String API_PROVIDER_PROPERTY = "Provider";
        public const String API_EUID_PROPERTY = "EUID";
        public const String API_LANGUAGE_PROPERTY = "Language";

        /// <summary>
        /// REQUEST_FLAG is 0x0ECE0000 and lies wholly inside REQUEST_MASK (0x0FFF0000).
        /// REQUEST_CID_MASK keeps the low 14 bits.
        /// </summary>
        public const int REQUEST_FLAG = 0xECE0000;
        public const int REQUEST_MASK = 0x0FFF0000;
        public const int REQUEST_CMD_MASK = 0x0FFF0000;
        public const int REQUEST_CID_MASK = 0x3FFF;
        public const int REQUEST_BASE = (REQUEST_FLAG | CMD_REMOTE);
        /// <summary>
        /// ORing these values gives 0x0ECEC001 for login. Masking that with REQUEST_CID_MASK leaves
        /// 0x0001, because the remote and generic flags sit at 0x8000 and 0x4000, above its 14
        /// bits.
        /// </summary>
        public const int REQUEST_LOGIN = (REQUEST_FLAG | CMD_REMOTE | CMD_GENERIC | 0x0001);
        public const int REQUEST_RELOGIN = (REQUEST_FLAG | CMD_REMOTE | CMD_GENERIC | 0x0002);
        /// <summary>
        /// LOGOFF and LOGOUT are the same value, 0x0ECEC003.
        /// </summary>
        public const int REQUEST_LOGOFF = (REQUEST_FLAG | CMD_REMOTE | CMD_GENERIC | 0x0003);
        public const int REQUEST_LOGOUT = (REQUEST_FLAG | CMD_REMOTE | CMD_GENERIC | 0x0003);

        /// <summary>
        /// Requests and responses share the key strings "Command", "Sequence", "Seal" and
        /// "Container"; the response's status code is read from "Result".
        /// </summary>
        public const string REQUEST_COMMAND_PROPERTY = "Command";
        public const string REQUEST_ACL_PROPERTY = "Acl";
        public const string REQUEST_SEQUENCE_PROPERTY = "Sequence";
        public const string REQUEST_TIMESTAMP_PROPERTY = "Seal";
        public const string REQUEST_PACKAGE_PROPERTY = "Container";

        public const string RESPONSE_COMMAND_PROPERTY = "Command";
        public const string RESPONSE_STATUSCODE_PROPERTY = "Result";
        public const string RESPONSE_AFFECTEDROWS_PROPERTY = "AffectedRows";
        public const string RESPONSE_CUID_PROPERTY = "Cuid";
        public const string RESPONSE_TIMESTAMP_PROPERTY = "Seal";
        public const string RESPONSE_PACKAGE_PROPERTY = "Container";
        public const string RESPONSE_SEQUENCE_PROPERTY = "Sequence";

       


    }
}
