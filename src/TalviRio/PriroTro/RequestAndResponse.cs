/*
 * Defines the data exchanged with the game server as nested serializable classes with public
 * fields, hosted in a MonoBehaviour that adds no behaviour of its own. Request classes carry what
 * is sent for login, denomination change, deal, draw and game listing. Each response class wraps
 * an errorCode, a success flag and a message around a responsePacket whose type depends on the
 * endpoint. The same CardModel type goes out in a deal response and comes back in a Draw_Request.
 * Field names and types form the wire format, so renaming or retyping a field changes how it maps
 * to the JSON.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace TalviRio.PriroTro
{
    public class RequestAndResponse : MonoBehaviour
    {
        //<summary>
        //          DENOMINATION SET REQUEST
        //</summary>
        [Serializable]
        public class Denomination_Request
        {
            public double denomination;
        }


        //<summary>
        //          LOGIN REQUEST
        //</summary>
        [Serializable]
        public class Login_Request
        {
            public string userName;
            public string password;
            public string country;
            public bool age18Plus;
            public bool age21Plus;
            public string authorization;
        }



        //<summary>
        //          DEAL REQUEST
        //</summary>
        [Serializable]
        public class Deal_Request
        {
            public string authorization;
            public string gameConfigRecordId;
            public string payTableRecordId;
            public int dealHandCount;
            public double denomination;
            public long bet;
            public bool bonus;
            public long bonusBet;
            public long bonusCardIndexForProGame;
            public string spinWheelRecordId;
            public bool bonusScreamingHot;
        }

        //<summary>
        //          DRAW REQUEST
        //</summary>
        [Serializable]
        public class Draw_Request
        {
            public string authorization;
            public string gamePlaySessionId;
            /// <summary>
            /// heldCards uses the same CardModel type as the deal response's dealCards, so dealt
            /// cards can be sent back with heldCard set.
            /// </summary>
            public List<CardModel> heldCards;
        }



        //<summary>
        //          GAMELIST REQUEST
        //</summary>
        [Serializable]
        public class GameList_Request
        {
            public int pageNumber;
            public int pageSize;
            public string search;
        }




        #region LOGIN RESPONSE

        //<summary>
        //          LOGIN RESPONSE
        //</summary>
        [Serializable]
        public class Login_Response
        {
            /// <summary>
            /// errorCode, success and message form the envelope that the response classes in this
            /// file repeat; only responsePacket changes type from endpoint to endpoint.
            /// </summary>
            public int errorCode;
            public bool success;
            public string message;
            public ResponsePacket responsePacket;
        }
        [Serializable]
        public class ResponsePacket
        {
            public string password;
            public string secreteKey;
            public string userName;
        }

        #endregion


        #region PAYTABLE RESPONSE

        //<summary>
        //          PAYTABLE RESPONSE
        //</summary>
        [Serializable]
        public class PayTable_Response
        {
            public int errorCode;
            public bool success;
            public string message;
            /// <summary>
            /// Here responsePacket is a list with one entry per pay table, so across endpoints the
            /// same key holds an object, a list or a bare number, and each endpoint needs its own
            /// class.
            /// </summary>
            public List<ResponsePacket_PayTable> responsePacket;
        }
        [Serializable]
        public class ResponsePacket_PayTable
        {
            public string payTableType;
            public string recordId;
            public string title;
            public string bonusApplicableOnwards;
            public List<PayOutList> payOutList;
        }
        [Serializable]
        public class PayOutList
        {
            public string handRanking;
            public string title;
            /// <summary>
            /// Payouts are a list of bet and payout pairs rather than a keyed map, so finding the
            /// payout for a bet means scanning the list for the matching bet.
            /// </summary>
            public List<BetPayout> betPayout;
        }
        [Serializable]
        public class BetPayout
        {
            public int bet;
            public int payOut;
        }

        #endregion


        #region BALANCE RESPONSE

        //<summary>
        //          BALANCE RESPONSE
        //</summary>
        [Serializable]
        public class Balance_Response
        {
            public int errorCode;
            public bool success;
            public string message;
            /// <summary>
            /// For balance, the packet is a bare number, not an object.
            /// </summary>
            public double responsePacket;
        }

        #endregion


        #region GAMELIST RESPONSE

        //<summary>
        //          GAMELIST RESPONSE
        //</summary>
        [Serializable]
        public class GameList_Response
        {
            public int errorCode;
            public bool success;
            public string message;
            public ResponsePacket_GameList_Denom responsePacket;
        }
        [Serializable]
        public class ResponsePacket_GameList_Denom
        {
            /// <summary>
            /// Game configurations and denomination choices arrive in one packet, with a single
            /// current denomination value next to the list of choices.
            /// </summary>
            public List<GameConfigurationList> gameConfigurationList;
            public List<DenominationList> denominationList;
            public double denomination;
        }
        [Serializable]
        public class GameConfigurationList
        {
            public string recordId;
            public string gameType;
            public int minimumBet;
            public int maximumBet;
            public int betIncrementBy;
            public int perimeterBonusBet;
            public int screamingBonusBet;
            public bool showBonusPerimeter;
            public bool gamePublished;
            public string gameTitle;
        }
        [Serializable]
        public class DenominationList
        {
            public string recordId;
            public double amount;
        }

        #endregion


        #region DEAL RESPONSE

        //<summary>
        //          DEAL RESPONSE
        //</summary>
        [Serializable]
        public class Deal_Response
        {
            public int errorCode;
            public bool success;
            public string message;
            public ResponsePacket_Deal responsePacket;
        }
        [Serializable]
        public class ResponsePacket_Deal
        {
            public string gamePlaySessionId;
            public string gameConfigRecordId;
            public string payTableRecordId;
            public List<CardModel> dealCards;
            public CardModel bonusCard;
            public double denomination;
            public int bet;
            public bool bonus;
            public int bonusBet;
            public float playerBalance;
            public List<BeanBonusMultiplierList> beanBonusMultiplierList;
            public int bonusMultiplierIndex;
            public int spinTotal;
            public int spinPlayed;
            public bool screamingHotBonusWon;
            /// <summary>
            /// screamingHotBonusJson is JSON text nested as a string inside the response, so it
            /// needs a second parse after the outer one.
            /// </summary>
            public string screamingHotBonusJson;
            public bool demoGame;

        }
        [Serializable]
        public class BeanBonusMultiplierList
        {
            /// <summary>
            /// The multiplier is kept as text here, not as a number.
            /// </summary>
            public string bonusMultiplierStr;
            public bool spin;
            public bool selected;
        }

        [Serializable]
        public class CardModel
        {
            public int sequence;
            public int index;
            public string suit;
            public string rank;
            public string facesSuits;
            public bool heldCard;
            public int cardCount2;
            public int cardCount1;
            /// <summary>
            /// A new CardModel starts with -1 in heldCardIndex and bonusCardMultiplier instead of
            /// the default 0, so an unset value can be told apart from index 0.
            /// </summary>
            public long heldCardIndex = -1;
            public long bonusCardMultiplier = -1;
        }

        #endregion


        #region DRAW RESPONSE

        //<summary>
        //          DRAW RESPONSE
        //</summary>
        [Serializable]
        internal class Draw_Response
        {
            public int errorCode;
            public bool success;
            public string message;
            public ResponsePacket_Draw responsePacket;
        }
        [Serializable]
        public class ResponsePacket_Draw
        {
            /// <summary>
            /// Each entry carries its own rowIndex, cards, ranking and payout, so one draw returns
            /// results for several rows.
            /// </summary>
            public List<GamePlayDrawDataList> gamePlayDrawDataList;
            public double denomination;
            public int bet;
            public bool bonus;
            public int bonusBet;
            public CardModel bonusCard;
            public int bonusMultiplierIndex;
            public int bonusMultiplier;
            public long totalPayout;
            public long spinWinningGamePayout;
            public long currentGamePayout;
            public float playerBalance;
            public string spinWheelRecordId;
            /// <summary>
            /// spinWheelNumberList is typed as a single string, not a collection.
            /// </summary>
            public string spinWheelNumberList;
            public bool startSpinWheel;
            public bool nextFreeSpin;
            public int spinTotal;
            public int spinPlayed;
            public bool screamingHotBonusWon;
            public string screamingHotBonusJson;
            public int spinWinCounter;
        }
        [Serializable]
        public class GamePlayDrawDataList
        {
            public int rowIndex;
            public List<CardModel> dealCards;
            public string handRanking;
            public string handRankingTitle;
            public int handRankingPayout;
            public int totalPayout;
            public int bonusMultiplier;
            public bool bonusWon;
            public bool spinBonus;
            public bool screamingHotBonusWon;
            public long screamingHotBonusMultiplier;
        }

        #endregion


        [Serializable]
        public class Denomination
        {
            public int index;
            public string recordId;
            public double value;
        }

        /// <summary>
        /// Field names, including bonous, are kept exactly as written because they are the
        /// serialized keys; the two bonus values are long, while betAmount is int.
        /// </summary>
        [Serializable]
        public class BetList
        {
            public int index;
            public int HandCount;
            public int betAmount;
            public bool bonous;
            public long bonous_value;
            public bool bonusScreamingHot;
            public long bonusScreamingHot_value;
        }


        [Serializable]
        public class ScreamingHotJson
        {
            /// <summary>
            /// It has only two int fields, so text parsed into it keeps just row and bonus.
            /// </summary>
            public int row;
            public int bonus;
        }

        /// <summary>
        /// Error_Handel has only the shared envelope, so any response text can be read into it to
        /// check success and message without knowing the packet type.
        /// </summary>
        [Serializable]
        public class Error_Handel
        {
            public int errorCode;
            public bool success;
            public string message;
        }

        /// <summary>
        /// Root wraps a single key/value packet, while GetBasicData_Response below wraps a list of
        /// the same key/value shape.
        /// </summary>
        [Serializable]
        public class Root
        {
            public int errorCode;
            public bool success;
            public string message;
            public Pages_Response responsePacket;
        }
        [Serializable]
        public class Pages_Response
        {
            public string key;
            public string value;
        }

        //<summary>
        //          GET BASIC DATA MODEL
        //</summary>
        [Serializable]
        public class GetBasicData_Response
        {
            public int errorCode;
            public bool success;
            public string message;
            public List<GetBasicData_Packet> responsePacket;
        }
        [Serializable]
        public class GetBasicData_Packet
        {
            public string key;
            public string value;
        }


        //<summary>
        //          GET LEADERBOARD DATA
        //</summary>
        [Serializable]
        public class Leaderboard_Response
        {
            public int errorCode;
            public bool success;
            public string message;
            public List<ResponsePacket_Leaderboard> responsePacket;
        }
        [Serializable]
        public class ResponsePacket_Leaderboard
        {
            public int winningPosition;
            public string playerId;
            public string gameType;
            public string handRanking;
            public long winningAmount;
            public long gamePlayDataId;
            public long gamePlayDrawDataId;
            public string playerUsername;
            /// <summary>
            /// cardsJson holds card data as JSON text and cards holds a typed list; they are
            /// separate fields, so filling one does not fill the other.
            /// </summary>
            public string cardsJson;
            public List<CardModel> cards;
            public bool screamingHotBonusWon;
            public bool bonusWon;
            public bool spinBonus;
            /// <summary>
            /// totalPayout, the multipliers and handRankingPayout arrive as strings here, unlike
            /// the numeric fields with the same names in GamePlayDrawDataList, so they must be
            /// parsed before doing arithmetic.
            /// </summary>
            public string totalPayout;
            public string screamingHotBonusMultiplier;
            public string bonusMultiplier;
            public string handRankingTitle;
            public string handRankingPayout;
        }
    }
}
