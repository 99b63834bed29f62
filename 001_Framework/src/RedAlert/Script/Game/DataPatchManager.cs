/*
 * Applies a binary diff patch to local files. The patch file is read from the persistent data
 * directory. For each entry, the current bytes are loaded and their MD5 is checked, a BsDiff patch
 * is applied into a "_temp" file, and the result's MD5 is checked too. Only after every entry
 * passes are the temp files moved over their targets and the patch file deleted. Any failure
 * before that rename phase returns false without touching target files. A missing patch file
 * counts as success.
 */
using BsDiff;
using Framework;
using MiscUtil.Conversion;
using MiscUtil.IO;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace RedAlert.Script.Game
{
    public class DataPatchManager : Singleton<DataPatchManager>
    {
        /// <summary>
        /// Name of the patch file inside extractDir.
        /// </summary>
        public const string PATCH_FILE = "patch";
        /// <summary>
        /// Prefix of relative paths whose old bytes come from the asset bundle loader instead of
        /// the disk.
        /// </summary>
        public const string ABDir = "AssetBundles/";

        /// <summary>
        /// Set once when the type is initialized; every target, temp and patch path is resolved
        /// against it.
        /// </summary>
        public static string extractDir = NativeHandle.Instance.PersistentDataPath;

        /// <summary>
        /// Returns true when there is no patch file or every entry applied; onProgress may be null.
        /// </summary>
        public bool DoApplyPatch(Action<float> onProgress)
        {
            float startTime = Time.time;
            try
            {
                var patchedFiles = new Dictionary<string, string>();
                string patchPath = Path.Combine(extractDir, PATCH_FILE);
                if (File.Exists(patchPath))
                {
                    long ticks = DateTime.Now.Ticks;
                    byte[] patchBytes = File.ReadAllBytes(patchPath);
                    var patchStream = new MemoryStream(patchBytes);
                    // Big-endian layout: an Int32 entry count, then for each entry a path, the old
                    // MD5, the new MD5, an Int32 diff length and that many diff bytes.
                    var reader = new EndianBinaryReader(new BigEndianBitConverter(), patchStream);
                    ADebug.Log(string.Format("applyPathTime read patch {0}", DateTime.Now.Ticks - ticks));

                    int fileCount = reader.ReadInt32();
                    for (int i = 0; i < fileCount; i++)
                    {
                        ticks = DateTime.Now.Ticks;
                        string relativePath = reader.ReadString();
                        string fileName = Path.GetFileName(relativePath);
                        string preMd5 = reader.ReadString();
                        string newMd5 = reader.ReadString();
                        int diffLength = reader.ReadInt32();
                        byte[] diffData = reader.ReadBytes(diffLength);

                        byte[] oldData = null;
                        // BundlesExportFiles.json and other asset bundle entries come from their
                        // loaders. Any other entry is read from the persistent directory by file
                        // name alone, so the folders in relativePath are ignored for the source.
                        if (relativePath.StartsWith(ABDir))
                        {
                            if (fileName == "BundlesExportFiles.json")
                            {
                                oldData = ADataAtlasManager.LoadBundleFilesJsonByte();
                            }
                            else
                            {
                                oldData = AAssetBundleManager.LoadAssetBundleData(fileName);
                            }
                        }
                        else
                        {
                            oldData = File.ReadAllBytes(NativeHandle.Instance.PersistentDataPath + "/" + fileName);
                        }

                        // Only the two loaders can yield null here; a missing plain file makes
                        // File.ReadAllBytes throw instead, which the outer catch turns into false.
                        if (oldData == null)
                        {
                            ADebug.LogError("file not exists {0}", relativePath);
                            return false;
                        }

                        string oldFileMd5 = GameUtils.CalcFileMD5(oldData);
                        if (preMd5 != oldFileMd5)
                        {
                            ADebug.LogError("preMd5 != oldFileMd5 {0} pre {1} need {2}", relativePath, preMd5, oldFileMd5);
                            return false;
                        }

                        string targetPath = Path.Combine(extractDir, relativePath);
                        string tempPath = Path.Combine(extractDir, relativePath + "_temp");
                        // Rejects an entry whose path resolves outside extractDir, such as one
                        // containing "../".
                        if (!IsUnderExtractDir(targetPath) || !IsUnderExtractDir(tempPath))
                        {
                            ADebug.LogError("PatchFile {0} path outside extract dir", relativePath);
                            return false;
                        }
                        string tempDir = Path.GetDirectoryName(tempPath);
                        if (!Directory.Exists(tempDir))
                        {
                            Directory.CreateDirectory(tempDir);
                        }

                        MemoryStream oldStream = null;
                        FileStream tempStream = null;
                        try
                        {
                            oldStream = new MemoryStream(oldData);
                            tempStream = new FileStream(tempPath, FileMode.Create);
                            // The diff factory builds a new stream over the same bytes each time
                            // it is called.
                            BinaryPatchUtility.Apply(oldStream, () => new MemoryStream(diffData), tempStream);
                        }
                        catch (Exception e)
                        {
                            ADebug.LogError("PatchFile {0} error {1}", relativePath, e.Message);
                            return false;
                        }
                        finally
                        {
                            if (oldStream != null)
                            {
                                oldStream.Close();
                            }
                            if (tempStream != null)
                            {
                                // Flushing and closing before hashing the path makes the MD5 cover
                                // the complete patched bytes.
                                tempStream.Flush();
                                tempStream.Close();
                            }
                        }
                        ADebug.Log(string.Format("applyPathTime apply patch {0} {1}", i, DateTime.Now.Ticks - ticks));

                        ticks = DateTime.Now.Ticks;
                        string tempFileMd5 = GameUtils.CalcFileMD5(tempPath);
                        if (tempFileMd5 != newMd5)
                        {
                            ADebug.LogError("newFileMd5 not match key {0} now {1} need {2}", relativePath, tempFileMd5, newMd5);
                            return false;
                        }
                        ADebug.Log(string.Format("applyPathTime apply check md5 {0} {1}", i, DateTime.Now.Ticks - ticks));

                        // Add throws if two entries resolve to the same target; the outer catch
                        // then returns false.
                        patchedFiles.Add(targetPath, tempPath);
                        // Progress is reported before the current entry counts as done: with 4
                        // files the calls get 0, 25, 50, 75.
                        float progress = i * 100f / fileCount;
                        if (onProgress != null)
                        {
                            onProgress(progress);
                        }
                    }

                    // Runs only after every entry is verified. An existing target is deleted
                    // first, because File.Move fails when the destination exists.
                    float renameStart = Time.time;
                    foreach (var pair in patchedFiles)
                    {
                        if (File.Exists(pair.Key))
                        {
                            File.Delete(pair.Key);
                        }
                        File.Move(pair.Value, pair.Key);
                    }
                    // The patch is deleted only after all moves succeed, so an earlier failure
                    // leaves it on disk.
                    File.Delete(patchPath);
                    ADebug.Log(string.Format("applyPathTime rename patch {0}", Time.time - renameStart));
                }
            }
            catch (Exception e)
            {
                ADebug.LogError("DoApplyPatch error {0}", e.Message);
                return false;
            }
            ADebug.Log(string.Format("applyPathTime all patch {0}", Time.time - startTime));
            return true;
        }

        private static bool IsUnderExtractDir(string path)
        {
            // An empty extractDir falls back to the current directory. The trailing separator
            // stops a sibling such as "/data/app2/x" from matching the base "/data/app".
            string baseDir = Path.GetFullPath(string.IsNullOrEmpty(extractDir) ? "." : extractDir);
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()) && !baseDir.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                baseDir += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(path);
            // Ordinal, case-sensitive prefix match on the fully resolved paths.
            return fullPath.StartsWith(baseDir, StringComparison.Ordinal);
        }

        protected byte[] GetAssetBundleData(string assetBundleName)
        {
            return AAssetBundleManager.LoadAssetBundleData(assetBundleName);
        }
    }
}
