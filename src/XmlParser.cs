using System;
using System.IO;
using System.Xml.Serialization;

namespace MPlayer_FormVer
{
    /// <summary>
    /// アプリケーション設定ファイル (settings.xml) の読み書き
    /// </summary>
    public class XmlParser
    {
        /// <summary>
        /// アプリケーションの設定
        /// </summary>
        [Serializable]
        public class Settings
        {
            /// <summary>
            /// ログの出力先 (DsPlayer.LogWriter.OUTPUT_DEST)
            /// </summary>
            public int DebugOut { get; set; } = (int)DsPlayer.LogWriter.OUTPUT_DEST.FILE;
            /// <summary>
            /// 地図配信サーバーの URL を記したファイルの URL
            /// </summary>
            public string IndirectFileURL { get; set; } = string.Empty;
            /// <summary>
            /// 地図 API の URL (サーバーから取得できない場合)
            /// </summary>
            public string MapURL { get; set; } = string.Empty;
            /// <summary>
            /// 地図タイルの URL (サーバーから取得できない場合)
            /// </summary>
            public string OpenLayersTileURL { get; set; } = string.Empty;
            /// <summary>
            /// 地図の初期ズームレベル
            /// </summary>
            public int MapZoomLv { get; set; } = 13;
            /// <summary>
            /// 音量 (0-100)
            /// </summary>
            public int Volume { get; set; } = 50;
            /// <summary>
            /// 前カメラ映像の描画設定
            /// </summary>
            public int VrenderFront { get; set; }
            /// <summary>
            /// 後カメラ映像の描画設定
            /// </summary>
            public int VrenderRear { get; set; }
            /// <summary>
            /// バックアップ先フォルダ
            /// </summary>
            public string BackupPath { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            /// <summary>
            /// 表示言語
            /// </summary>
            public int LCID { get; set; } = 1041;
            /// <summary>
            /// 速度表示単位 false:km/h true:mph
            /// </summary>
            public bool SpeedUnit { get; set; }
        }

        /// <summary>
        /// 設定ファイルのパス
        /// </summary>
        private string FilePath
        {
            get { return Path.Combine(MainForm.Instance.AppFilesPath, "settings.xml"); }
        }

        /// <summary>
        /// 設定ファイルを読み込む。ファイルが無い、読めない場合は既定値のまま
        /// </summary>
        public void ReadXml(ref Settings settings)
        {
            if (!File.Exists(FilePath))
            {
                return;
            }
            try
            {
                using (FileStream stream = File.OpenRead(FilePath))
                {
                    settings = (Settings)new XmlSerializer(typeof(Settings)).Deserialize(stream);
                }
            }
            catch (Exception)
            {
                settings = new Settings();
            }
        }

        /// <summary>
        /// 設定ファイルを書き込む
        /// </summary>
        public void WriteXml(Settings settings)
        {
            using (FileStream stream = File.Create(FilePath))
            {
                new XmlSerializer(typeof(Settings)).Serialize(stream, settings);
            }
        }
    }
}
