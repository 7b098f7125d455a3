/*
 * ISDS message types in the form XmlSerializer reads and writes. Each public field maps to a child
 * element of the same name, and XML attributes map where marked. Inputs such as
 * tMessageCreateInput or tFindDBInput are sent by MetodaVstupVystup under the operation's root
 * element. Outputs such as tFindDBOuput are read from the element named after the operation plus
 * "Response". Most outputs pair a payload with a status record, tStatus for messages and
 * tDbReqStatus for data box calls.
 */
using System;
using System.Xml.Serialization;

namespace Belvanor.PDSNet.ISDSWS
{
    // Datové typy zpráv ISDS (jmenný prostor http://isds.czechpoint.cz/v20), jen prvky, které knihovny používají.

    public class tStatus
    {
        public string dmStatusCode;
        public string dmStatusMessage;
    }

    public class tDbReqStatus
    {
        public string dbStatusCode;
        public string dbStatusMessage;
    }

    public class tFile
    {
        /// <summary>
        /// The bytes are written as base64 text in a dmEncodedContent element, not under the
        /// field's own name.
        /// </summary>
        [XmlElement("dmEncodedContent", DataType = "base64Binary")]
        public byte[] Item;
    }

    public enum tFilesArrayDmFileDmFileMetaType
    {
        /// <summary>
        /// Enum members serialize by name, so the attribute text is main or enclosure.
        /// </summary>
        main,
        enclosure
    }

    public class tFilesArrayDmFile : tFile
    {
        /// <summary>
        /// These fields become attributes of the dmFile element rather than child elements.
        /// </summary>
        [XmlAttribute] public string dmMimeType;
        [XmlAttribute] public tFilesArrayDmFileDmFileMetaType dmFileMetaType;
        [XmlAttribute] public string dmUpFileGuid;
        [XmlAttribute] public string dmFileDescr;
        [XmlAttribute] public string dmFormat;
    }

    public class tMessageEnvelopeSub
    {
        public string dbIDRecipient;
        public string dmToHands;
        public string dmAnnotation;
        public string dmRecipientRefNumber;
        public string dmSenderRefNumber;
        public string dmRecipientIdent;
        public string dmSenderIdent;
        public string dmLegalTitleLaw;
        public string dmLegalTitleYear;
        public string dmLegalTitleSect;
        public string dmLegalTitlePar;
        public string dmLegalTitlePoint;
        public bool? dmPersonalDelivery;
        public bool? dmAllowSubstDelivery;
        public bool? dmOVM;
    }

    public class tMessageCreateInput
    {
        public tMessageEnvelopeSub dmEnvelope;
        /// <summary>
        /// Serialized as a dmFiles wrapper with one dmFile element per array item.
        /// </summary>
        [XmlArrayItem("dmFile")] public tFilesArrayDmFile[] dmFiles;
    }

    public class tMessageCreateOutput
    {
        public string dmID;
        public tStatus dmStatus;
    }

    public class tIDMessInput
    {
        public string dmID;
    }

    public class tDeliveryDmDm
    {
        public string dmID;
        public string dbIDSender;
        public string dmSender;
        public string dbIDRecipient;
        public string dmRecipient;
        public string dmAnnotation;
    }

    public class tEvent
    {
        public DateTime? dmEventTime;
        public string dmEventDescr;
    }

    public class tEventsArray
    {
        /// <summary>
        /// XmlElement on an array drops the wrapper. Items appear as repeated dmEvent elements
        /// directly inside the dmEvents element that tDelivery declares.
        /// </summary>
        [XmlElement] public tEvent[] dmEvent;
    }

    public class tDelivery
    {
        public tDeliveryDmDm dmDm;
        public DateTime? dmDeliveryTime;
        public DateTime? dmAcceptanceTime;
        public string dmMessageStatus;
        public tEventsArray dmEvents;
    }

    public class tDeliveryMessageOutput
    {
        public tDelivery dmDelivery;
        public tStatus dmStatus;
    }

    public class tListOfFReceivedInput
    {
        public DateTime? dmFromTime;
        public DateTime? dmToTime;
        public string dmStatusFilter;
        public string dmOffset;
        public string dmLimit;
    }

    public class tListOfSentInput
    {
        public DateTime? dmFromTime;
        public DateTime? dmToTime;
        public string dmStatusFilter;
        public string dmOffset;
        public string dmLimit;
    }

    public class tRecord
    {
        public string dmID;
        public string dbIDSender;
        public string dmSender;
        public string dbIDRecipient;
        public string dmRecipient;
        public string dmAnnotation;
        public string dmMessageStatus;
        public DateTime? dmDeliveryTime;
        public DateTime? dmAcceptanceTime;
    }

    public class tRecords
    {
        /// <summary>
        /// The dmRecord elements repeat directly inside dmRecords, as with dmEvent.
        /// </summary>
        [XmlElement] public tRecord[] dmRecord;
    }

    public class tListOfMessOutput
    {
        public tRecords dmRecords;
        public tStatus dmStatus;
    }

    public class tReturnedMessageDmDm
    {
        public string dmID;
        public string dbIDSender;
        public string dmSender;
        public string dmSenderAddress;
        public string dbIDRecipient;
        public string dmToHands;
        public string dmAnnotation;
        public string dmRecipientRefNumber;
        public string dmSenderRefNumber;
        public string dmRecipientIdent;
        public string dmSenderIdent;
        public string dmLegalTitleLaw;
        public string dmLegalTitleYear;
        public string dmLegalTitleSect;
        public string dmLegalTitlePar;
        public string dmLegalTitlePoint;
        public bool? dmPersonalDelivery;
        [XmlArrayItem("dmFile")] public tFilesArrayDmFile[] dmFiles;
    }

    public class tReturnedMessage
    {
        public tReturnedMessageDmDm dmDm;
        public DateTime? dmDeliveryTime;
        public DateTime? dmAcceptanceTime;
    }

    public class tMessDownOutput
    {
        public tReturnedMessage dmReturnedMessage;
        public tStatus dmStatus;
    }

    public class tDummyInput
    {
        /// <summary>
        /// Starts as an empty string so the element is still written. A null string field would be
        /// left out of the request.
        /// </summary>
        public string dbDummy = "";
    }

    public enum tDbType
    {
        /// <summary>
        /// Values travel as these exact names, for example PFO_ADVOK. Other text in a response
        /// makes deserialization fail.
        /// </summary>
        FO, PFO, PFO_ADVOK, PFO_DANPOR, PFO_INSSPR, PO, PO_ZAK, PO_REQ, OVM, OVM_NOTAR, OVM_EXEKUT, OVM_REQ
    }

    public class tDbOwnerInfo
    {
        public string dbID;
        public tDbType? dbType;
        public string ic;
        public string pnFirstName;
        public string pnMiddleName;
        public string pnLastName;
        public string pnLastNameAtBirth;
        public string firmName;
        public DateTime? biDate;
        public string adCity;
        public string adStreet;
        public string adNumberInStreet;
        public string adNumberInMunicipality;
        public string adZipCode;
        public string adState;
        public string email;
        public string telNumber;
        public string dbState;
    }

    public class tDbUserInfo
    {
        public string pnFirstName;
        public string pnLastName;
        public string userID;
        public string userType;
        public int? userPrivils;
    }

    public class tGetOwnInfoOutput
    {
        public tDbOwnerInfo dbOwnerInfo;
        public tDbReqStatus dbStatus;
    }

    public class tGetUserInfoOutput
    {
        public tDbUserInfo dbUserInfo;
        public tDbReqStatus dbStatus;
    }

    public class tFindDBInput
    {
        /// <summary>
        /// A single owner record used as the search query. MetodaVstupDbOwnerVystup fills only its
        /// dbID.
        /// </summary>
        public tDbOwnerInfo dbOwnerInfo;
    }

    public class tDbOwnersArray
    {
        /// <summary>
        /// Found owners repeat as dbOwnerInfo elements directly inside dbResults.
        /// </summary>
        [XmlElement] public tDbOwnerInfo[] dbOwnerInfo;
    }

    public class tFindDBOuput
    {
        public tDbOwnersArray dbResults;
        public tDbReqStatus dbStatus;
    }
}
