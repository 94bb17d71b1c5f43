/*
 * Builds message objects that Newtonsoft.Json turns into the JSON body of a WeChat message send
 * call, using the property and field names as the JSON keys. The base class holds the recipients,
 * agent and message type, and each subclass sets msgtype in its constructor from the matching
 * enuWeChatMessageType name and creates an empty content object. Callers pick recipients with
 * InitToObjectIDs and fill content strings that may hold placeholders. They then call
 * InitDataContent with a DataRow, which runs each string through
 * clsMarkHelper.ParseStringContentByDataFiled. Overrides call the base first so agentid is
 * resolved along with the content.
 */
using System.Linq;
using System.Data;
using Newtonsoft.Json;

namespace PrilaNor.BISuit.BizLogic.WeiXinData
{
	public class clsMessage
    {
        /// <summary>
        /// NullValueHandling.Ignore leaves touser, toparty and totag out of the JSON while they are
        /// null, so only the target kinds set through InitToObjectIDs appear.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string touser { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string toparty { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string totag { get; set; }
        public string msgtype { get; set; }
        public string agentid { get; set; }
        /// <summary>
        /// These are non-nullable ints, so the null setting never applies to them; safe,
        /// enable_id_trans and enable_duplicate_check are always written, as 0 unless set.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int safe { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int enable_id_trans { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int enable_duplicate_check { get; set; }

        public clsMessage()
        {
            // Subclass constructors run after this and overwrite msgtype, so "text" only remains
            // for a plain clsMessage.
            msgtype = enuWeChatMessageType.text.ToString();
            safe = 0;
        }

        /// <summary>
        /// Joins the IDs with "|", so {"u1","u2"} becomes "u1|u2" and an empty array gives an empty
        /// string. A null array makes string.Join throw.
        /// </summary>
        public void InitToObjectIDs(string[] arrToObjectIDs, enuWeChatMessageTargetObjType targetType)
        {
            InitToObjectIDs(string.Join("|", arrToObjectIDs), targetType);
        }

        /// <summary>
        /// Sets just the one field chosen by targetType and leaves the others as they are, so calls
        /// for user and then party fill both fields. A value outside the three cases changes
        /// nothing.
        /// </summary>
        public void InitToObjectIDs(string toObjIDs, enuWeChatMessageTargetObjType targetType)
        {
            switch (targetType)
            {
                case enuWeChatMessageTargetObjType.party:
                    toparty = toObjIDs;
                    break;
                case enuWeChatMessageTargetObjType.tag:
                    totag = toObjIDs;
                    break;
                case enuWeChatMessageTargetObjType.user:
                    touser = toObjIDs;
                    break;
            }
        }
        /// <summary>
        /// 初始化内容，将数据表的值赋给属性
        /// </summary>
        /// <param name="dr"></param>
        public virtual void InitDataContent(DataRow dr)
        {                   
            // agentid is itself a template, so it must be assigned before this call; it is
            // replaced by its value resolved against dr.
            agentid = MarkHelper.clsMarkHelper.ParseStringContentByDataFiled(agentid, dr, true);
        }
        
    }

    /// <summary>
    /// Has no InitDataContent override, so only agentid is resolved and media_id is sent as
    /// assigned.
    /// </summary>
    public class clsMessageFile : clsMessage
    {
        public clsContentFile file { get; set; }

        public clsMessageFile()
            : base()
        {
            msgtype = enuWeChatMessageType.file.ToString();
            file = new clsContentFile();
        }
    }

    public class clsContentFile
    {
        public string media_id { get; set; }

    }
    /// <summary>
    /// Like the file message, only agentid goes through the DataRow; image.media_id is left as set.
    /// </summary>
    public class clsMessageImage : clsMessage
    {
        public clsContentImage image { get; set; }

        public clsMessageImage()
            : base()
        {
            msgtype = enuWeChatMessageType.image.ToString();
            image = new clsContentImage();
        }
    }
    public class clsContentImage
    {
        public string media_id { get; set; }
    }

    /// <summary>
    /// 任务卡消息
    /// </summary>
    public class clsMessageTaskCard : clsMessage
    {
        public clsContentTaskCard taskcard { get; set; }

        public clsMessageTaskCard()
            : base()
        {
            msgtype = enuWeChatMessageType.taskcard.ToString();
            taskcard = new clsContentTaskCard();
        }

        /// <summary>
        /// Resolves the four card strings and then every button already in btn. Buttons added after
        /// this call keep their raw text, and an empty list skips the loop.
        /// </summary>
        public override void InitDataContent(DataRow dr)
        {
            base.InitDataContent(dr);
            taskcard.title = MarkHelper.clsMarkHelper.ParseStringContentByDataFiled(taskcard.title, dr, true);
            taskcard.description = MarkHelper.clsMarkHelper.ParseStringContentByDataFiled(taskcard.description, dr, true);
            taskcard.task_id = MarkHelper.clsMarkHelper.ParseStringContentByDataFiled(taskcard.task_id, dr, true);
            taskcard.url = MarkHelper.clsMarkHelper.ParseStringContentByDataFiled(taskcard.url, dr, true);
            for (int k = 0; k < taskcard.btn.Count; k++)
            {
                taskcard.btn[k].key = MarkHelper.clsMarkHelper.ParseStringContentByDataFiled(taskcard.btn[k].key, dr, true);
                taskcard.btn[k].name = MarkHelper.clsMarkHelper.ParseStringContentByDataFiled(taskcard.btn[k].name, dr, true);
                taskcard.btn[k].replace_name = MarkHelper.clsMarkHelper.ParseStringContentByDataFiled(taskcard.btn[k].replace_name, dr, true);
                taskcard.btn[k].color = MarkHelper.clsMarkHelper.ParseStringContentByDataFiled(taskcard.btn[k].color, dr, true);
            }
        }
    }
    public class clsContentTaskCard
    {
        public string title { get; set; }
        public string description { get; set; }
        public string url { get; set; }
        public string task_id { get; set; }
        /// <summary>
        /// Created in the constructor, so the loop in clsMessageTaskCard.InitDataContent can count
        /// it without a null check unless a caller assigns null.
        /// </summary>
        public System.Collections.Generic.List<clsContentTaskCardButton> btn { get; set; }

        public clsContentTaskCard()
        {
            btn = new System.Collections.Generic.List<clsContentTaskCardButton>();
        }
    }
    public class clsContentTaskCardButton
    {
        public string key { get; set; }
        public string name { get; set; }
        public string replace_name { get; set; }
        public string color { get; set; }
    }
    public class clsMessageText : clsMessage
    {
        public clsContentText text { get; set; }

        public clsMessageText()
            : base()
        {
            msgtype = enuWeChatMessageType.text.ToString();
            text = new clsContentText();
        }

        public override void InitDataContent(DataRow dr)
        {
            base.InitDataContent(dr);
            text.content = MarkHelper.clsMarkHelper.ParseStringContentByDataFiled(text.content, dr, true);
            
        }
    }
    public class clsContentText
    {
        public string content { get; set; }
    }

    /// <summary>
    /// 文本卡片消息
    /// </summary>
    public class clsMessageTextCard : clsMessage
    {
        /// <summary>
        /// A public field rather than a property; Newtonsoft serializes public fields too, so it
        /// still appears as "textcard". The constructor replaces this initial instance with a fresh
        /// one.
        /// </summary>
        public clsContentTextCard textcard = new clsContentTextCard();

        public clsMessageTextCard() : base()
        {
            msgtype = enuWeChatMessageType.textcard.ToString();

            textcard = new clsContentTextCard();
        }

        /// <summary>
        /// Resolves all four card strings against dr after agentid.
        /// </summary>
        public override void InitDataContent(DataRow dr)
        {
            base.InitDataContent(dr);
            textcard.title = MarkHelper.clsMarkHelper.ParseStringContentByDataFiled(textcard.title, dr, true);
            textcard.description = MarkHelper.clsMarkHelper.ParseStringContentByDataFiled(textcard.description, dr, true);
            textcard.url = MarkHelper.clsMarkHelper.ParseStringContentByDataFiled(textcard.url, dr, true);
            textcard.btntxt = MarkHelper.clsMarkHelper.ParseStringContentByDataFiled(textcard.btntxt, dr, true);

        }
    }
    public class clsContentTextCard
    {
        public string title { get; set; }
        public string description { get; set; }
        public string url { get; set; }
        public string btntxt { get; set; }
    }
    public class clsMessageVideo : clsMessage
    {
        public clsContentVideo video { get; set; }

        public clsMessageVideo() : base()
        {
            msgtype = enuWeChatMessageType.video.ToString();

            video = new clsContentVideo();
        }

        /// <summary>
        /// Only title and description are resolved; media_id goes out as assigned.
        /// </summary>
        public override void InitDataContent(DataRow dr)
        {
            base.InitDataContent(dr);
            video.title = MarkHelper.clsMarkHelper.ParseStringContentByDataFiled(video.title, dr, true);
            video.description = MarkHelper.clsMarkHelper.ParseStringContentByDataFiled(video.description, dr, true);                    
        }
    }
    public class clsContentVideo
    {
        public string media_id { get; set; }
        public string title { get; set; }
        public string description { get; set; }
    }

    public enum enuWeChatMediaFileType
    {
        image = 0
        , voice = 1
        , video = 2
        , file = 3

    }
    /// <summary>
    /// 发送的通知对象类型
    /// </summary>
    public enum enuWeChatMessageTargetObjType
    {
        user = 0,
        party = 1,
        tag = 2
    }


    /// <summary>
    /// Member names are lowercase so that ToString() yields the exact msgtype strings the
    /// constructors send, e.g. taskcard gives "taskcard".
    /// </summary>
    public enum enuWeChatMessageType
    {
        text = 0,
        image = 1,
        voice = 2,
        video = 3,
        file = 4,
        textcard = 5,
        taskcard = 6
    }

    /// <summary>
    /// Kinds of service call; the names are used as they stand.
    /// </summary>
    public enum enuWeChatServiceCategory
    {
        GetToken = 0
        , Message_Send = 1
        , Media_Upload = 2
        , Media_UploadImg = 3  // up  img 
        , Mdeia_Get = 4
        , CheckIn_GetCheckingData = 5
    }

}
