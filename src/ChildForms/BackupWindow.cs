/*
 * Lets the user choose loaded front-camera files (videos first, then pictures) from a checked list
 * and copy them to a chosen folder, along with each one's rear-camera file and any existing info
 * file. The constructor fills the list from the DCFInfo lists and rear-path dictionaries and
 * attaches the BackgroundWorker handlers. Start checks the destination, saves it to settings,
 * builds copyJobs as source/target pairs and runs the worker. DoWork copies the pairs in order on
 * a worker thread and counts successes and failures, while ProgressChanged and RunWorkerCompleted
 * update the bar, the label and a summary message on the UI thread. While the worker is busy, the
 * input controls are disabled and closing is refused, so copyJobs cannot be rebuilt during a copy.
 */
#region Includes

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using MPlayer_FormVer.DataClass;
using MPlayer_FormVer.Properties;

#endregion

namespace MPlayer_FormVer.ChildForms
{
    /// <summary>
    /// 読み込んだファイル(前・後カメラ、情報ファイル)を別のフォルダにバックアップするウィンドウ
    /// </summary>
    public class BackupWindow : Form
    {
        #region プライベートフィールド

        /// <summary>
        /// 一覧の1行 (ファイルとその後カメラのファイル)
        /// </summary>
        private class BackupItem
        {
            /// <summary>
            /// The loaded file entry; its FilePath, InfoFilePath and FileDate are read when listing
            /// and queuing.
            /// </summary>
            public DCFInfo Info;
            /// <summary>
            /// Rear-camera path found for Info.FilePath in the rear dictionary, or empty when there
            /// is none.
            /// </summary>
            public string Rear;
            /// <summary>
            /// Label shown in the list, because CheckedListBox displays each item's ToString().
            /// </summary>
            public string Text;

            public override string ToString()
            {
                return Text;
            }
        }

        /// <summary>
        /// Folder the loaded files came from; used as the root when building target paths, and
        /// compared with the destination so a backup into itself is refused.
        /// </summary>
        private readonly string baseFolder;
        private readonly BackgroundWorker worker = new BackgroundWorker();
        /// <summary>
        /// Rebuilt on every Start and read by the worker thread; Start is disabled while the worker
        /// runs, so the list is never replaced during a copy.
        /// </summary>
        private List<string[]> copyJobs = new List<string[]>();   // {コピー元, コピー先}
        /// <summary>
        /// Both counters are reset before each run, incremented on the worker thread with
        /// Interlocked, and read in RunWorkerCompleted.
        /// </summary>
        private int copiedCount;
        private int errorCount;

        private Label labelFiles;
        private CheckedListBox listFiles;
        private Label labelDestination;
        private TextBox textDestination;
        private Button buttonBrowse;
        private ProgressBar progressBar;
        private Label labelResult;
        private Button buttonStart;
        private Button buttonClose;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// Either list or either dictionary may be null: AddItems skips a null list and treats a
        /// null dictionary as having no rear files.
        /// </summary>
        public BackupWindow(List<DCFInfo> videos, List<DCFInfo> pictures,
            Dictionary<string, string> rearVideos, Dictionary<string, string> rearPictures, string baseFolder)
        {
            InitializeComponent();

            this.baseFolder = baseFolder;
            AddItems(videos, rearVideos);
            AddItems(pictures, rearPictures);

            // The last saved backup path pre-fills the destination, or the box is left empty when
            // none is saved.
            textDestination.Text = MainForm.Instance.Settings.BackupPath ?? string.Empty;

            // ReportProgress throws unless this is enabled; the handlers are attached once here
            // and reused by every run.
            worker.WorkerReportsProgress = true;
            worker.DoWork += Worker_DoWork;
            worker.ProgressChanged += Worker_ProgressChanged;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
        }

        #endregion

        #region 破棄

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The worker is released together with the form's own resources, but only on an
                // explicit dispose.
                worker.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Event

        private void ButtonBrowse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.ShowNewFolderButton = true;
                // The dialog starts at the typed folder only when that folder exists.
                if (Directory.Exists(textDestination.Text))
                {
                    dialog.SelectedPath = textDestination.Text;
                }
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    textDestination.Text = dialog.SelectedPath;
                }
            }
        }

        private void ButtonStart_Click(object sender, EventArgs e)
        {
            // Trimming means a whitespace-only entry is caught by the empty check.
            string destination = textDestination.Text.Trim();
            if (destination.Length == 0)
            {
                MessageBox.Show(this, "Choose the destination folder.", Resources.STRING_MENU_BACKUP);
                return;
            }
            if (IsSameFolder(destination, baseFolder))
            {
                MessageBox.Show(this, "The destination is the folder being backed up.", Resources.STRING_MENU_BACKUP);
                return;
            }

            // Saved before any job is built, so the path is kept even when nothing is selected and
            // the run stops below.
            MainForm.Instance.Settings.BackupPath = destination;

            // コピーするファイルの一覧を作る (ファイル、後カメラのファイル、情報ファイル)
            FileTreat fileTreat = new FileTreat();
            copyJobs = new List<string[]>();
            // Each checked item always queues its main file. The rear file is queued only when a
            // path was found, and the info file only when it is set and exists now. A main or rear
            // file that is missing is not checked here; it is counted as an error during copying.
            foreach (BackupItem item in listFiles.CheckedItems)
            {
                AddJob(fileTreat, item.Info.FilePath, destination);
                if (!string.IsNullOrEmpty(item.Rear))
                {
                    AddJob(fileTreat, item.Rear, destination);
                }
                if (!string.IsNullOrEmpty(item.Info.InfoFilePath) && File.Exists(item.Info.InfoFilePath))
                {
                    AddJob(fileTreat, item.Info.InfoFilePath, destination);
                }
            }

            // Every checked item adds at least its main file, so this case only occurs when
            // nothing is checked.
            if (copyJobs.Count == 0)
            {
                MessageBox.Show(this, "No file is selected.", Resources.STRING_MENU_BACKUP);
                return;
            }

            copiedCount = errorCount = 0;
            progressBar.Minimum = 0;
            // Progress is measured in jobs, not percent; for example, 3 items that each have a
            // rear file and no info file give a Maximum of 6.
            progressBar.Maximum = copyJobs.Count;
            progressBar.Value = 0;
            labelResult.Text = string.Empty;
            // Disabling Start before RunWorkerAsync prevents a second call while the worker is
            // busy, which BackgroundWorker rejects.
            SetControlsEnabled(false);
            worker.RunWorkerAsync();
        }

        private void ButtonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void BackupWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            // This also covers closing from the window frame, because the Close button is already
            // disabled during a copy.
            if (worker.IsBusy)
            {   // コピー中は閉じない
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, so it uses only copyJobs, the counters and the logger, and
        /// reports to the UI through ReportProgress. A failed pair is logged and counted, then the
        /// loop moves on.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            for (int i = 0; i < copyJobs.Count; i++)
            {
                string source = copyJobs[i][0];
                string destination = copyJobs[i][1];
                try
                {
                    // The target's folder tree is created first, so a missing subfolder does not
                    // make the copy fail.
                    Directory.CreateDirectory(Path.GetDirectoryName(destination));
                    if (File.Exists(destination))
                    {   // 読み取り専用(保護)のファイルも上書きする
                        File.SetAttributes(destination, FileAttributes.Normal);
                    }
                    File.Copy(source, destination, true);
                    Interlocked.Increment(ref copiedCount);
                }
                catch (Exception ex)
                {
                    Interlocked.Increment(ref errorCount);
                    MainForm.Log.Write("バックアップ失敗 {0} -> {1} : {2}", source, destination, ex.Message);
                }
                // Sent after every pair, whether it succeeded or failed, as the 1-based count of
                // processed jobs.
                worker.ReportProgress(i + 1);
            }
        }

        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The value is a job count, so it is clamped to Maximum rather than treated as a
            // percent.
            progressBar.Value = Math.Min(e.ProgressPercentage, progressBar.Maximum);
            // Shows the number of processed jobs out of the total, such as "4 / 6".
            labelResult.Text = string.Format("{0} / {1}", e.ProgressPercentage, copyJobs.Count);
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread after the loop ends, so the controls and counters can be used
            // directly here.
            SetControlsEnabled(true);
            string result = string.Format("{0} files copied, {1} errors.", copiedCount, errorCount);
            labelResult.Text = result;
            MainForm.Log.Write("バックアップ完了: {0}", result);
            MessageBox.Show(this, result, Resources.STRING_MENU_BACKUP);
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// 一覧にファイルを追加する (チェックを付けた状態)
        /// </summary>
        private void AddItems(List<DCFInfo> files, Dictionary<string, string> rears)
        {
            // A null list adds nothing.
            if (files == null) { return; }

            foreach (DCFInfo info in files)
            {
                string rear;
                // A null dictionary and a missing key both leave the rear path empty, which Start
                // treats as having no rear file.
                if (rears == null || !rears.TryGetValue(info.FilePath, out rear))
                {
                    rear = string.Empty;
                }
                // The label is the parent folder name joined with the file name, so a file in
                // folder 100 shows as 100 and the file name, followed by the date formatted with
                // MainForm's DTFmt in the UI culture.
                string folder = Path.GetFileName(Path.GetDirectoryName(info.FilePath));
                string date = info.FileDate.ToString(MainForm.Instance.DTFmt, Thread.CurrentThread.CurrentUICulture);
                BackupItem item = new BackupItem
                {
                    Info = info,
                    Rear = rear,
                    Text = Path.Combine(folder, Path.GetFileName(info.FilePath)) + "    " + date,
                };
                // Items are added already checked, so everything listed is backed up unless the
                // user unchecks it.
                listFiles.Items.Add(item, true);
            }
        }

        /// <summary>
        /// コピー元とコピー先(ベースフォルダからの相対位置を保つ)を追加する
        /// </summary>
        private void AddJob(FileTreat fileTreat, string source, string destination)
        {
            // The target path comes from FileTreat.ReplacePath, given the source, baseFolder and
            // the chosen destination.
            copyJobs.Add(new string[] { source, fileTreat.ReplacePath(source, baseFolder, destination) });
        }

        /// <summary>
        /// Compares the full paths with trailing separators removed and case ignored, so a path
        /// with a trailing slash matches the same path without one. Any exception, such as from a
        /// null or invalid path, returns false and lets Start go on.
        /// </summary>
        private static bool IsSameFolder(string a, string b)
        {
            try
            {
                char[] separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
                return string.Equals(Path.GetFullPath(a).TrimEnd(separators), Path.GetFullPath(b).TrimEnd(separators), StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        private void SetControlsEnabled(bool enabled)
        {
            // Switches every input control in one step; the progress bar and the result label stay
            // active.
            listFiles.Enabled = textDestination.Enabled = buttonBrowse.Enabled = buttonStart.Enabled = buttonClose.Enabled = enabled;
        }

        /// <summary>
        /// The list stretches with the window and everything else is anchored to the bottom;
        /// AcceptButton and CancelButton make Enter trigger Start and Escape trigger Close.
        /// </summary>
        private void InitializeComponent()
        {
            labelFiles = new Label();
            listFiles = new CheckedListBox();
            labelDestination = new Label();
            textDestination = new TextBox();
            buttonBrowse = new Button();
            progressBar = new ProgressBar();
            labelResult = new Label();
            buttonStart = new Button();
            buttonClose = new Button();

            SuspendLayout();

            // labelFiles
            labelFiles.AutoSize = true;
            labelFiles.Location = new Point(12, 9);
            labelFiles.Name = "labelFiles";
            labelFiles.Text = "Files to back up:";

            // listFiles
            listFiles.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            listFiles.CheckOnClick = true;
            listFiles.IntegralHeight = false;
            listFiles.Location = new Point(12, 28);
            listFiles.Name = "listFiles";
            listFiles.Size = new Size(476, 260);

            // labelDestination
            labelDestination.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            labelDestination.AutoSize = true;
            labelDestination.Location = new Point(12, 299);
            labelDestination.Name = "labelDestination";
            labelDestination.Text = "Destination folder:";

            // textDestination
            textDestination.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            textDestination.Location = new Point(12, 318);
            textDestination.Name = "textDestination";
            textDestination.Size = new Size(436, 23);

            // buttonBrowse
            buttonBrowse.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonBrowse.Location = new Point(454, 317);
            buttonBrowse.Name = "buttonBrowse";
            buttonBrowse.Size = new Size(34, 25);
            buttonBrowse.Text = "...";
            buttonBrowse.Click += ButtonBrowse_Click;

            // progressBar
            progressBar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            progressBar.Location = new Point(12, 352);
            progressBar.Name = "progressBar";
            progressBar.Size = new Size(476, 20);

            // labelResult
            labelResult.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            labelResult.Location = new Point(12, 378);
            labelResult.Name = "labelResult";
            labelResult.Size = new Size(476, 20);

            // buttonStart
            buttonStart.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonStart.Location = new Point(332, 406);
            buttonStart.Name = "buttonStart";
            buttonStart.Size = new Size(75, 27);
            buttonStart.Text = "Start";
            buttonStart.Click += ButtonStart_Click;

            // buttonClose
            buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonClose.Location = new Point(413, 406);
            buttonClose.Name = "buttonClose";
            buttonClose.Size = new Size(75, 27);
            buttonClose.Text = "Close";
            buttonClose.Click += ButtonClose_Click;

            // BackupWindow
            AcceptButton = buttonStart;
            CancelButton = buttonClose;
            ClientSize = new Size(500, 445);
            Controls.Add(labelFiles);
            Controls.Add(listFiles);
            Controls.Add(labelDestination);
            Controls.Add(textDestination);
            Controls.Add(buttonBrowse);
            Controls.Add(progressBar);
            Controls.Add(labelResult);
            Controls.Add(buttonStart);
            Controls.Add(buttonClose);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(360, 320);
            Name = "BackupWindow";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = Resources.STRING_MENU_BACKUP;
            FormClosing += BackupWindow_FormClosing;

            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
