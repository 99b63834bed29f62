using System;
using System.Collections.Generic;
//数据文件
namespace Framework
{
    /// <summary>
    /// 版本校验对象数据
    /// </summary>
    public class VersionDataInfo
    {
        //0-无版本文件，1-有版本文件，需要更新，2-有版本文件，版本也已经最新
        public Int32 status;
        /// <summary>
        /// Plain data: a status outside 0, 1 and 2 is stored unchanged.
        /// </summary>
        public string msg;
        public string appId;//应用安装包匹配ID
        public string channelId;//渠道ID
        public VersionFileInfo apkFileInfo;//应用下载信息
        public List<VersionFileInfo> resFileInfoArr;//资源下载信息

    }

}
