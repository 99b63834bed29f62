/*
 * Data classes for asset-bundle build records. BundlesCellFile is an editing entry listing the
 * files packed into one bundle, BundlesExportFiles is the exported form read at runtime, and each
 * can be built from the other. BundleVersionConfig pairs a BundleVersionItem of cell files with a
 * BundleExportItem of export files behind get and set methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Framework
{
    /// <summary>
    /// 导出的数据，存入一个bundle点对应的资源列表
    /// </summary>
    public class BundlesExportFiles : DataBase
    {

        public string MD5 = string.Empty;

        public string bundleName;

        public int version = 1;

        /// <summary>
        /// AsyncBundleLoader loads each of these paths from bundleName.
        /// </summary>
        public List<string> prefabPath = new List<string>();


        public BundlesExportFiles() {}

        public BundlesExportFiles(BundlesCellFile cellFile)
        {
            this.bundleName = cellFile.bundleName;
            this.MD5 = cellFile.MD5;
            this.version = cellFile.version;

            // Copies the entries, so the two objects do not share one list.
            this.prefabPath.AddRange(cellFile.innerFiles.ToArray());

        }
    }

    /// <summary>
    /// 存储版本信息
    /// </summary>
    public class BundleVersionConfig
    {

        /// <summary>
        /// Stays -1 until something assigns a version.
        /// </summary>
        public int vesion = -1;

        /// <summary>
        /// 工程编辑数据
        /// </summary>
        internal BundleVersionItem versionItem = new BundleVersionItem();
        /// <summary>
        /// 工程导出数据
        /// </summary>
        internal BundleExportItem exportItem = new BundleExportItem();

        public BundleVersionItem GetVersionItem()
        {
            return versionItem;
        }

        public void SetVersionItem(BundleVersionItem versionItem)
        {
            this.versionItem = versionItem;
        }

        public BundleExportItem GetExportItem()
        {
            return exportItem;
        }

        public void SetExportItem(BundleExportItem exportItem)
        {
            this.exportItem = exportItem;
        }
    }

    /// <summary>
    /// 编辑数据的对象
    /// </summary>
    public class BundleVersionItem
    {

        public string dateTime;

        public int version;

        public List<BundlesCellFile> BundleFiles = new List<BundlesCellFile>();

    }

    /// <summary>
    /// 导出工程后对应的数据结构
    /// </summary>
    public class BundleExportItem
    {
        public string dateTime;

        public int version;

        public List<BundlesExportFiles> exportBundleFiles = new List<BundlesExportFiles>();

    }

    /// <summary>
    /// 对应工程中的每一项
    /// 打入一个bundle对应的所有资源列表
    /// </summary>
    public class BundlesCellFile
    {

        public string MD5;

        public string dateTime;

        public string bundleName;

        public int version;

        public List<string> innerFiles = new List<string>();


        public BundlesCellFile()
        {
            
        }
        

        public BundlesCellFile(BundlesExportFiles exportFile)
        {
            this.MD5 = exportFile.MD5;
            // Stamped with the time of conversion; version is not set here and keeps its default
            // of 0.
            this.dateTime = DateTime.Now.ToString();
            this.bundleName = exportFile.bundleName;
            this.innerFiles.AddRange(exportFile.prefabPath.ToArray());
        }
    }

}
