/*
 * Groups a chat module code, parsed messages and group records, and an error flag.
 */
using System;
using System.Collections.Generic;
using Framework;

public class NetChatInfo
{
    public Int16 chatModule;
    public List<ChatInfo.Chat> listChatInfo = new List<ChatInfo.Chat>();
    public List<ChatGroup.GroupInfo> listGroupInfo = new List<ChatGroup.GroupInfo>();
    public bool isError = false;
}
