/*
 * Holds the client's server configuration as compile-time constants: a base address, endpoint
 * paths built on it, and fixed message strings for dialogs and actions. Every Api field is a const
 * made by concatenating Url.URL, so changing the base address moves every endpoint at once. As
 * with any C# const, the values are copied into the code that reads them when that code is
 * compiled.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;


namespace TalviRio.PriroTro
{
    public class ServerManager : MonoBehaviour
    {
        /// <summary>
        /// The endpoint paths below are appended starting with a slash, so this base must not end
        /// with one.
        /// </summary>
        public class Url
        {
           // URL MAIN 
           public const string URL = "https://admin.game-server.example:8443";
        }


        public class Api
        {
            //<summary>
            //          STATICS API'S
            //</summary>
            public const string termsandconditions = Url.URL + @"/cmsContent/TermsAndConditions";

            public const string privacypolicy = Url.URL + @"/cmsContent/PrivacyPolicy";

            public const string contactus = Url.URL + @"/cmsContent/ContactUs";

            public const string helpandsupport = Url.URL + @"/cmsContent/HelpAndSupport";

            public const string ClassicHelp = Url.URL + @"/cmsContent/HelpOfClassic";

            public const string ProfessionalHelp = Url.URL + @"/cmsContent/HelpOfProfessional";

            public const string ScreaminHelp = Url.URL + @"/cmsContent/HelpOfScreaminsHot";

            public const string loadBasicData = Url.URL + @"/api/guest/loadBasicData";

            //<summary>
            //          AUTHENTICATE PLAYER REQUEST API'S
            //</summary>

            public const string login_Api = Url.URL + @"/api/guest/login";

            public const string rigister_Api = Url.URL + @"/api/guest/register";


            //<summary>
            //          AUTHENTICATED PLAYER REQUEST API'S
            //</summary>

            public const string WalletBalance = Url.URL + @"/api/player/getWalletBalance";

            public const string ReferashBalance = Url.URL + @"/api/player/refreshChips";

            public const string UpdateDenomination = Url.URL + @"/api/player/updateDenomination";

            public const string PayTables = Url.URL + @"/api/player/getPayTables";

            public const string GameList = Url.URL + @"/api/player/gameConfigurationList";

            public const string Deal = Url.URL + @"/api/player/gamePlay/deal";

            public const string Draw = Url.URL + @"/api/player/gamePlay/draw";


            //  <summary>
            //         Leaderboard View Datas Api
            //  </summary>

            public const string GetLeaderBoardData = Url.URL + @"/api/player/getLeaderBoardData";

            public const string GetLeaderBoardDataV2 = Url.URL + @"/api/player/getLeaderBoardDataV2";




            //<summary>
            //          DELETE ACCOUNT API
            //</summary>
            public const string deleteAccount_Api = Url.URL + @"/api/player/deleteAccount";

        }


        public class GamePlayRequest
        {
        }

        /// <summary>
        /// Mixes identifier-like values, where the value matches the constant's name, with full
        /// user-facing sentences, so the values are not all of one kind.
        /// </summary>
        public class Message_Action
        {
            public const string LeaveTable = "LeaveTable";
            public const string InvalidTable = "Invalid table selection.";
            public const string InsufficientFund = "Insufficient fund for this transaction.";
            public const string WalletDetail = "WalletDetail";
            public const string GetTableToJoin = "GetTableToJoin";
            public const string SendMessage = "SendMessage";
            public const string MessageReceived = "MessageReceived";
        }

        /// <summary>
        /// Short texts for dialog titles and bodies; warning and warningTimeOut hold the same text,
        /// so they cannot be told apart by value.
        /// </summary>
        public class Message
        {
            //Sting Message...
            public const string GameList = "Game Not Found...";
            public const string TransactionList = "Data Not Exits...";
            public const string ResultList = "Result not Found...";
            public const string PrivateTableCode_Subject = "Join Private Table...";
            public const string PrivateTableCode_Message = "Join Private Table Using This Code ";
            public const string success = "Success";
            public const string warning = "Warning";
            public const string warningTimeOut = "Warning";
            public const string warning_TableNotFound = "!Table id not Found!";
            public const string warning_DeleteTable = "Delete private table?";
            public const string error = "Error";
            public const string alert = "Alert";
            public const string unsuthorized_message = "Please login again.";
            public const string Unauthorised_Access = "Unauthorised Access";
            public const string TimeOut_Message = "Session is expired due to no activity.";

        }

        public class DirectLogin
        {
            /// <summary>
            /// Holds a plain name rather than an address, despite the field being named uri.
            /// </summary>
            public const string uri = "DirectLoginData";
        }
    }
}
