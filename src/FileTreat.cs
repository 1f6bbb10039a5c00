/*
 * Builds lists of dashcam recordings. A root folder is scanned for category subfolders, and
 * matching timestamp-named files in them are wrapped as DCFInfo objects. GetFileLists runs this
 * scan and keys the results by path. GetRearFiles and GetInfoFiles take that dictionary and find
 * the companion rear-camera videos and info files. AddPlayList then loads the front videos into
 * playlist 0 and the rear videos, matched by position, into playlist 1. Static helpers compare
 * write times, check drive readiness and move a path from one folder root to another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DsPlayer;
using MPlayer_FormVer.DataClass;
using MPlayer_FormVer.Properties;

namespace MPlayer_FormVer
{
    public class FileTreat
    {
        /// <summary>
        ///  ファイルの更新日を比較
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static int FileDateSort(string a, string b)
        {

            FileInfo infoA = new FileInfo(a);
            FileInfo infoB = new FileInfo(b);

            // Negative when a was written earlier, so as a comparison it sorts oldest first.
            return infoA.LastWriteTime.CompareTo(infoB.LastWriteTime);
        }

        /// <summary>
        /// ドライブ情報がファイルシステムを含むかどうかを判定
        /// ドライブレターとその存在で判定
        /// </summary>
        /// <param name="path_"></param>
        /// <returns></returns>
        public static bool IsDriveReady(string path_)
        {
            if (String.IsNullOrEmpty(path_)) return false;
            // Only the first character is checked, so "d:\video" gives 'D', and a UNC path
            // starting with a backslash is rejected below.
            char driveLetter = path_.ToUpper()[0];
            bool isReady = false;

            if (!((driveLetter >= 'A') && (driveLetter <= 'Z')))
            {
                return false;
            }

            try
            {
                // DriveInfo throws for paths it cannot map to a drive, and the catch turns that
                // into false.
                isReady = new DriveInfo(path_).IsReady;
            }
            catch
            {
                isReady = false;
            }
            return isReady;
        }


        /// <summary>
        /// 指定範囲の動画ファイル群からDCF形式でリストを作成
        /// </summary>
        /// <param name="baseFolder"></param>
        /// <param name="listTarget"></param>
        /// <returns></returns>
        public Dictionary<string, DCFInfo> GetFileLists(string baseFolder, LIST_TARGET listTarget)
        {
            Dictionary<string, DCFInfo> dictionary = new Dictionary<string, DCFInfo>();

            MainForm.Log.Write("{0}から{1}の一覧を取得", baseFolder, listTarget);
            try
            {
                foreach (DCFInfo dinfo in GetFileList(baseFolder, listTarget))
                {
                    // Add throws on a duplicate path and jumps to the catch below. Entries added
                    // before that point stay in the dictionary.
                    dictionary.Add(dinfo.FilePath, dinfo);
                }
            }
            catch
            {
                // 記録した動画ファイルが存在しないエラー そのまま処理を続行
                MainForm.Log.Write(Resources.STRING_NO_FILE);
            }

            MainForm.Log.Write("{0}個のファイルを取得", dictionary.Count);

            return dictionary;
        }


        /// <summary>
        /// リアカメラ動画を取得
        /// 同じフォルダ名・ファイル名の動画がREARフォルダ内に存在する場合にリアカメラ動画と判定する。
        /// </summary>
        /// <param name="frontList"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetRearFiles(Dictionary<string, DCFInfo> frontList)
        {
            // 前カメラ動画のフォルダから"../REAR/フォルダ名"を足す(GetFullPath）→REARのリアカメラ動画を取得
            Dictionary<string, string> retVal = new Dictionary<string, string>();

            try
            {
                foreach (KeyValuePair<string, DCFInfo> pair in frontList)
                {
                    string path = Path.GetDirectoryName(pair.Key);
                    string file = Path.GetFileName(pair.Key);
                    string folder = Path.GetFileName(path);

                    // For example, "E:\NORMAL\200101120000.MP4" gives
                    // "E:\NORMAL\..\REAR\NORMAL\200101120000.MP4", which GetFullPath stores as
                    // "E:\REAR\NORMAL\200101120000.MP4".
                    string checkFilePath = Path.Combine(path, @"..\REAR\", folder, file);
                    if (File.Exists(checkFilePath))
                    {
                        retVal.Add(pair.Key, Path.GetFullPath(checkFilePath));
                    }
                }
            }
            catch (Exception e)
            {
                MainForm.Log.Write("GetRearVideosでエラー : {0}", e);
                // On failure the pairs found so far are still returned.
                return retVal;
            }

            return retVal;
        }


        /// <summary>
        /// 前カメラ動画（DCFInfo型）のファイル群からGPX、NMEAファイルを検索して一覧作成
        /// </summary>
        /// <param name="frontList"></param>
        /// <returns></returns>
        public List<string> GetInfoFiles(Dictionary<string, DCFInfo> frontList)
        {
            List<string> infoFiles = new List<string>();

            // 情報ファイルが存在する場合のみ
            foreach (KeyValuePair<string, DCFInfo> pair in frontList.Where(data => File.Exists(data.Value.InfoFilePath)))
            {
                infoFiles.Add(pair.Value.InfoFilePath);
            }

            return infoFiles;
        }


        /// <summary>
        /// プレイリストを再生する　リアカメラの対応もここで
        /// </summary>
        /// <param name="player_"></param>
        /// <param name="dcfList_"></param>
        /// <param name="newPlayList"></param>
        public void AddPlayList(ref VideoPlayer player_, ref MainForm.VideoStillLists dcfList_, bool newPlayList = true)
        {
            // The playlist is cleared first, so each call replaces the previous contents.
            player_.ClearPlayList();


            List<string> fronts = dcfList_.Videos.Select(d => d.Value.FilePath).ToList();
            List<string> rears = new List<string>();

            foreach (string f in fronts)
            {
                // An empty string stands in when there is no rear video, which keeps rears the
                // same length and order as fronts.
                rears.Add(dcfList_.RearVideos.ContainsKey(f) ? dcfList_.RearVideos[f] : String.Empty);
            }

            // Front list goes to index 0 and rear list to index 1.
            player_.AddPlaylist(fronts, false, 0);
            player_.AddPlaylist(rears, false, 1);

        }


        /// <summary>
        /// filePath_のファイル名にソースパス文字列を置換して返す
        /// </summary>
        /// <param name="filePath_">旧ファイル フルパス</param>
        /// <param name="sourcDir_">元のフォルダパス</param>
        /// <param name="destiDir_">新しいフォルダ名</param>
        /// <returns></returns>
        public string ReplacePath(string filePath_, string sourcDir_, string destiDir_)
        {
            var fullPath = Path.GetFullPath(filePath_);
            var source = Path.GetFullPath(sourcDir_);
            var destination = Path.GetFullPath(destiDir_);

            // 比較するパス文字の終端チェック 区切り文字がついてない場合はつける
            if (source.Last() != Path.DirectorySeparatorChar)
            {
                source += Path.DirectorySeparatorChar;
            }
            if (destination.Last() != Path.DirectorySeparatorChar)
            {
                destination += Path.DirectorySeparatorChar;
            }

            // Replace is case-sensitive and replaces every occurrence. For example, "C:\A\B\x.mp4"
            // with source "C:\A" and destination "D:\Z" becomes "D:\Z\B\x.mp4". A path not under
            // source comes back as its unchanged full path.
            return fullPath.Replace(source, destination);
        }


        /// <summary>
        /// DCF規格の動画 or 静止画ファイルを指定フォルダから抽出
        /// </summary>
        /// <param name="inputPath_"></param>
        /// <param name="listTarget"></param>
        /// <returns></returns>
        private List<DCFInfo> GetFileList(string inputPath_, LIST_TARGET listTarget)
        {
            List<DCFInfo> retVal = new List<DCFInfo>();

            // A null path goes on to the try below, where the exception is logged and an empty
            // list is returned.
            if (inputPath_ == string.Empty) return retVal;

            try
            {
                // Names must be twelve digits (year, month, day, hour, minute, second, two digits
                // each) followed by a video or jpg extension.
                string filePattern = listTarget == LIST_TARGET.VIDEO ?
                    @"([\d][\d])(0[1-9]|1[0-2])(0[1-9]|[1-2][\d]|3[0-1])([0-1][\d]|2[0-3])([0-5][\d])([0-5][\d]).(mp4|MP4|mov|MOV)" :
                    @"([\d][\d])(0[1-9]|1[0-2])(0[1-9]|[1-2][\d]|3[0-1])([0-1][\d]|2[0-3])([0-5][\d])([0-5][\d]).(jpg|JPG)";

                retVal = GetFileList(inputPath_, @"(NORMAL|MANUAL|EVENT|PARKING|PICTURE)", filePattern);
            }
            catch (Exception e)
            {
                MainForm.Log.Write("エラー: 動画/静止画 一覧取得中にエラー : {0}", e);
            }

            return retVal;
        }


        /// <summary>
        /// 指定したフォルダーパターン/ファイルパターンでリストを作成
        /// </summary>
        /// <param name="rootPath_"></param>
        /// <param name="folderPattern"></param>
        /// <param name="filePattern"></param>
        /// <returns></returns>
        private List<DCFInfo> GetFileList(string rootPath_, string folderPattern, string filePattern)
        {
            List<DCFInfo> dcfInfos = new List<DCFInfo>();

            Regex regxFolder = new Regex(folderPattern, RegexOptions.Singleline);
            Regex regxFile = new Regex(filePattern, RegexOptions.Singleline | RegexOptions.IgnoreCase);

            // Only direct subfolders are searched, and files lying in the root itself are never
            // listed. A folder counts only when the first regex match spans its whole name. The
            // folder regex has no IgnoreCase, so "normal" does not match.
            foreach (var dir in Directory.GetDirectories(rootPath_).Where(d => regxFolder.Match(Path.GetFileName(d)).Length == Path.GetFileName(d).Length))
            {
                // File names are matched the same whole-name way, ignoring case.
                foreach (var file in Directory.GetFiles(dir).Where(d => regxFile.Match(Path.GetFileName(d)).Length == Path.GetFileName(d).Length))
                {
                    dcfInfos.Add(new DCFInfo(file));
                }
            }

            // Order comes from DCFInfo.DcfDateSort, not from folder order.
            dcfInfos.Sort(DCFInfo.DcfDateSort);
            return dcfInfos;
        }

        /// <summary>
        /// Chooses between the video and still-image file patterns in GetFileList.
        /// </summary>
        public enum LIST_TARGET
        {
            VIDEO = 0,
            PICTURE = 1
        }
    }
}
