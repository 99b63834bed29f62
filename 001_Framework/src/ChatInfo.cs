/*
 * Decodes one chat message from a NetStream into ChatInfo.Chat, and ChatInfo keeps a list of such
 * messages. The reader follows a fixed order: channel and group, message id and types, an optional
 * speaker block, time and title, a length-prefixed UTF-8 body, a length-prefixed encrypted
 * accessory, then a color string. Local UI flags are reset at the end so a reused Chat starts from
 * a clean state.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Framework;

public class ChatInfo
{
    public List<Chat> chatMsgs = new List<Chat>();
    public class Chat
    {
        public Int64 msgId = 0;
        public byte msgType = 0;
        public byte reportType = 0;//自写信件类型

        public Int64 speakerId = 0;
        public Int64 Alliance = 0;
        public string AllianceName = "";//联盟名字
        public byte vipLv = 0;//vip等级
        public byte vipState = 0; //vip状态
        public string speakerName = "";
        public byte headPic = 0;
        public byte headPicType = 0;
        public string headPicName = "";
        public Int64 time = 0;
        public string msgText = "";
        public string msgAccessory = "";
        public string title;
        public byte channel = 0;

        public Int64 groupId = 0;
        public string colorStr;//字体颜色
        /// <summary>
        /// This default stays until other code overwrites it; ReadFormNet never touches it or
        /// isNeedDisplayTrans.
        /// </summary>
        public string translate = "0这是翻译内容";//翻译信息
        public bool isNeedDisplayTrans = false;//是否需要显示翻译
        public bool isRead = false;//请求翻译返回结果
        public bool isLock = false;//是否锁定，可使用其他翻译语言源
        public bool isOperated = false;//执行过onClickBtnCfm
        public bool isGeted = false;//战报领取道具  跨服战战报领取防止刷新重新领取

        public void ReadFormNet(NetStream reader)
        {
            channel = reader.ReadByte();
            groupId = reader.ReadInt64();

            msgId = reader.ReadInt64();
            msgType = reader.ReadByte();
            reportType = reader.ReadByte();


            // Only the value 1 means a speaker block follows; any other value skips it, leaving
            // the speaker fields at their previous or default values.
            Int32 hasSpeaker = reader.ReadInt32();

            if (hasSpeaker == 1)
            {
                speakerId = reader.ReadInt64();
                Alliance = reader.ReadInt64();
                AllianceName = reader.ReadString16();
                vipLv = reader.ReadByte();
                vipState = reader.ReadByte();
                speakerName = reader.ReadString16();
                headPic = reader.ReadByte();
                headPicType = reader.ReadByte();
                headPicName = reader.ReadString16();
            }
            time = reader.ReadInt64();
            title = reader.ReadString16();

            // Byte count of the UTF-8 body; zero yields an empty string, and a negative count
            // makes the array allocation throw.
            Int32 msgcount = reader.ReadInt32();
            byte[] msgchar = new byte[msgcount];

            for (int i = 0; i < msgcount; ++i)
            {
                msgchar[i] = reader.ReadByte();
            }

            msgText = Encoding.UTF8.GetString(msgchar);
            // A zero or negative length means no accessory, and msgAccessory is set to empty.
            int encodeLen = reader.ReadInt32();
            
            if (encodeLen > 0)
            {
                byte[] encodeChars = new byte[encodeLen];
                for (int i = 0; i < encodeLen; ++i)
                {
                    encodeChars[i] = reader.ReadByte();
                }

                byte[] decodeByte;
                // The accessory bytes are 3DES-decrypted in ECB mode with a key Base64-decoded
                // from DesDecrypt.key, and the result is read as UTF-8 text.
                decodeByte = DesDecrypt.Des3DecodeECB(System.Convert.FromBase64String(DesDecrypt.key),
                    new byte[] { 0x01, 0x02, 0x03, 0x4, 0x5, 0x6, 0x7, 0x8 },
                    encodeChars);

                string decodeString = Encoding.UTF8.GetString(decodeByte);
                msgAccessory = decodeString;
            }
            else
            {
                msgAccessory = "";
            }

            colorStr = reader.ReadString16();

            // Resetting these local-only flags means a reused Chat never carries read, lock,
            // handled or claimed state over from an earlier message.
            isRead = false;
            isLock = false;
            isOperated = false;
            isGeted = false;
        }
    }
}
