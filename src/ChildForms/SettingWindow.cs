/*
 * Provides a dialog for editing a recorder's settings, which are kept in a fixed-layout binary
 * file. The constructor scales fonts and sets localized texts and tooltips. It also fills ordered
 * radio-button lists, where a button's index is the value stored in the file. It then applies
 * defaults and loads settings.old, falling back to settings.bin. OK runs SaveToFile, then
 * SaveConfig, then SettingParam.SaveSetting, which writes a 2304-byte image with an XOR checksum
 * over bytes 16–255. LoadSetting checks the header, model ID and checksum, then reads only fields
 * inside the file's data-end address. The recorder version and diagnostic block are held in fields
 * from load to save, so they are written back unchanged.
 */
#region Includes

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.VisualStyles;

#endregion

namespace MPlayer_FormVer.ChildForms
{
    /// <summary>
    /// Settings dialog whose controls are the only live copy of the values while it is open;
    /// SettingParam is built fresh from them on save and applied to them on load or reset.
    /// </summary>
    public class SettingWindow : Form
    {

        #region パブロック要素

        // 各種ラジオボタン
        List<RadioButton> radiosParkRecTime;
        /// <summary>
        /// Each radio list, filled in the constructor, orders its buttons so that the list index
        /// equals the value stored in the file: DefaultSetting and LoadConfig check the button at
        /// that index, and SaveConfig reads the checked index back.
        /// </summary>
        List<RadioButton> radiosParkRecOverWrite;
        List<RadioButton> radiosParkRecStart;
        List<RadioButton> radiosParkRecEnd;
        
        List<RadioButton> radiosRecordAudio;
        List<RadioButton> radiosManualOverWrite;
        List<RadioButton> radiosEventOverWrite;
        List<RadioButton> radiosVideoQuality;

        /// <summary>
        /// Default values used by the SettingParam constructor; radio settings are list indices and
        /// sensitivity or volume settings are track bar values, so ParkRecTime = 2 selects the
        /// third button of radiosParkRecTime, the 30 second option.
        /// </summary>
        public static class Defaults
        {
            public const int ParkRecTime = 2;
            public const int ParkRecOverWrite = 1;
            public const int ParkRecSense = 2;
            public const int ParkRecStart = 1;
            public const int ParkRecEnd = 1;
            public const int RecordAudio = 1;    
            public const int ManualOverWrite = 1;
            public const int EventOverWrite = 1;
            public const int VideoQuality = 2;
            public const int EventRecSense = 3;
            public const int GuidanceVolume = 3;
            public const int PlayVolume = 3;
            public const short TimeZone = 0;
            public const bool WiFiPassReset = false;
        }

        /// <summary>
        /// Tab colours applied to the custom tab control in the constructor, overriding the values
        /// the designer code assigns there.
        /// </summary>
        private readonly Color tabBgColor = Color.FromArgb(6, 6, 6);
        private readonly Color tabNormalColor = Color.FromArgb(6, 6, 6);
        private readonly Color tabNormalText = Color.FromArgb(160, 160, 160);
        private readonly Color tabSelectColor = Color.FromArgb(48, 48, 48);
        private readonly Color tabSelectText = Color.White;
        /// <summary>
        /// Border colour and width of the selected tab; unselected tabs get a zero border width in
        /// the constructor.
        /// </summary>
        private Color borderActiveColor = Color.FromArgb(96, 96, 96);
        private float borderActiveWidth = 1.0f;

        #endregion

        #region プライベートフィールド

        // 設定ファイルのファイルパス
        private string fileLocation;
        /// <summary>
        /// Current settings file, built in the constructor as the SYSTEM folder plus settings.bin;
        /// saves always go here.
        /// </summary>
        private string filePath;
        /// <summary>
        /// Alternate file the constructor tries before filePath; SaveToFile deletes it after a good
        /// save so the next load reads the new file.
        /// </summary>
        private string filePath_old;
        /// <summary>
        /// Recorder version text read from the file; it is shown in labelDrvVersion and written
        /// back by SaveConfig, as this dialog has no control that edits it.
        /// </summary>
        private string drvVersion;
        /// <summary>
        /// Diagnostic bytes read from the file, or null when the file is too short to hold them;
        /// passed back unchanged on save.
        /// </summary>
        private byte[] diagnoctic;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SettingWindow(string settingDirectory_)
        {
            // Must run first, because every control the later steps touch is created inside
            // InitializeComponent.
            InitializeComponent(); 

            // Each group below gets a new Font with the same family at size ×
            // MainForm.Instance.FontMulti, so a 10.5 pt control becomes 12.6 pt at a multiplier of
            // 1.2; the two-argument Font constructor gives the regular style.
            List<Control> tabPages = new List<Control>();
    
            tabPages.Add(tabPageParkining);
            tabPages.Add(tabPageVideo);
            tabPages.Add(tabPageSystem);

            foreach (var item in tabPages)
            {
                item.Font = new Font(item.Font.Name, (item.Font.Size * MainForm.Instance.FontMulti));
            }

            // ボタン設定
            List<Control> buttons = new List<Control>();
            buttons.Add(buttonOK);
            buttons.Add(buttonCancel);
            buttons.Add(buttonDefault);
            buttons.Add(labelDrvVersion);

            foreach (var item in buttons)
            {
                item.Font = new Font(item.Font.Name, (item.Font.Size * MainForm.Instance.FontMulti));
            }

            //Park設定
            List<Control> parkRecs = new List<Control>();
            parkRecs.Add(panelParkRecTime);
            parkRecs.Add(labelParkSense);
            parkRecs.Add(panelParkSense);
            parkRecs.Add(labelParkOverWrite);
            parkRecs.Add(panelParkOverWrite);
            parkRecs.Add(labelParkStart);
            parkRecs.Add(panelParkStart);
            parkRecs.Add(labelParkEnd);
            parkRecs.Add(panelParkEnd);

            foreach (var item in parkRecs)
            {
                item.Font = new Font(item.Font.Name, (item.Font.Size * MainForm.Instance.FontMulti));
            }

            // 一般設定
            List<Control> generals = new List<Control>()
            {
                labelAudioRec,
                panelAudioRec,
                labelOverWriteEvent,
                panelOverWriteEvent,
                labelOverWriteManual,
                panelOverWriteManual,
                labelVideoQuality,
                panelVideoQuality,
                labelEventSense,
                panelEventSense
             };
            foreach (var item in generals)
            {
                item.Font = new Font(item.Font.Name, (item.Font.Size * MainForm.Instance.FontMulti));
            }

            // システム設定
            List<Control> systems = new List<Control>()
            {
                 labelPlayVolume,
                 labelGuideVolume,
                 panelPlayVolume,
                 labelGuidanceVol,
                 panelGuideVolume
            };
            foreach (var item in systems)
            {
                item.Font = new Font(item.Font.Name, (item.Font.Size * MainForm.Instance.FontMulti));
            }
    
            // WiFi
            List<Control> wifis = new List<Control>()
            {
                labelWifi_Info,
                labelWiFi_PassReset,
                chBoxWiFi_PassReset
            };

            foreach (var item in wifis)
            {
                item.Font = new Font(item.Font.Name, (item.Font.Size * MainForm.Instance.FontMulti));
            }

            // Order is Off, 15 s, 30 s, 1 min, matching the file values 0–3 listed in paramDatas.
            radiosParkRecTime = new List<RadioButton>()
            {
                this.radioParkEventTime_Off,
                this.radioParkEventTime_15sec,
                this.radioParkEventTime_30sec,
                this.radioParkEventTime_1min,
            };

            radiosParkRecOverWrite = new List<RadioButton>()
            {
                this.radio_ParkOverWrite_Off,
                this.radio_ParkOverWrite_On
            };

            radiosParkRecStart = new List<RadioButton>()
            {
                this.radio_ParkRecStart_Off,
                this.radio_ParkRecStart_a30s,
                this.radio_ParkRecStart_a1m,
                this.radio_ParkRecStart_a3m
            };

            radiosParkRecEnd = new List<RadioButton>()
            {
                this.radio_ParkRecEnd_Off,
                this.radio_ParkRecEnd_b30s,
                this.radio_ParkRecEnd_b1m,
                this.radio_ParkRecEnd_b3m,
            };

            // Order is VeryHigh, High, Normal, Long, so the default index 2 checks Normal, which
            // is also the button the designer checks.
            radiosVideoQuality = new List<RadioButton>()
            {
                this.radioVideoQuality_VeryHigh,
                this.radioVideoQuality_High,
                this.radioVideoQuality_Normal,
                this.radioVideoQuality_Long
            };

            radiosRecordAudio = new List<RadioButton>()
            {
                this.radioAudioRec_Off,
                this.radioAudioRec_On
            };

            radiosManualOverWrite = new List<RadioButton>()
            {
                this.radio_ManualRecOverWrite_Off,
                this.radio_ManualRecOverWrite_On
            };

            radiosEventOverWrite = new List<RadioButton>()
            {
                this.radio_EventRecOverWrite_Off,
                this.radio_EventRecOverWrite_On
            };

            // タイムゾーン設定は非表示
            labelTimezone.Visible = picBox_Timezone.Visible = panelTimezone.Visible = false;

            // Replaces the designer's placeholder texts with resource strings; this runs before
            // Load, so SettingWindow_Load aligns the help icons against the final label widths.
            this.Text = Properties.Resources.STRING_TITLE_DRV_SETTING;
            this.tabPageParkining.Text = Properties.Resources.STRING_SET_PARKEVENT;
            this.labelParkRecTime.Text = Properties.Resources.STRING_SET_PARKEVENT_TIME;
            this.radioParkEventTime_Off.Text = Properties.Resources.STRING_SET_OFF;
            this.radioParkEventTime_15sec.Text = Properties.Resources.STRING_SET_15SEC;
            this.radioParkEventTime_30sec.Text = Properties.Resources.STRING_SET_30SEC;
            this.radioParkEventTime_1min.Text = Properties.Resources.STRING_SET_1MIN;
            this.labelParkOverWrite.Text = Properties.Resources.STRING_SET_PARKEVENT_OVERWRITE;
            this.radio_ParkOverWrite_Off.Text = Properties.Resources.STRING_SET_OFF;
            this.radio_ParkOverWrite_On.Text = Properties.Resources.STRING_SET_ON;
            this.labelParkSense.Text = Properties.Resources.STRING_SET_PARKEVENT_SENSIBILITY;
            this.label_ParkEventSens_Low.Text = Properties.Resources.STRING_SET_SENSIBILITY_LOW;
            this.label_ParkEventSens_High.Text = Properties.Resources.STRING_SET_SENSIBILITY_HIGH;
            this.labelParkStart.Text = Properties.Resources.STRING_SET_PARKEVENT_START;
            this.radio_ParkRecStart_Off.Text = Properties.Resources.STRING_SET_PARKEVENT_START_OFF;
            this.radio_ParkRecStart_a30s.Text = Properties.Resources.STRING_SET_PARKEVENT_START_30SEC;
            this.radio_ParkRecStart_a1m.Text = Properties.Resources.STRING_SET_PARKEVENT_START_1MIN;
            this.radio_ParkRecStart_a3m.Text = Properties.Resources.STRING_SET_PARKEVENT_START_3MIN;
            this.labelParkEnd.Text = Properties.Resources.STRING_SET_PARKEVENT_END;
            this.radio_ParkRecEnd_Off.Text = Properties.Resources.STRING_SET_PARKEVENT_END_OFF;
            this.radio_ParkRecEnd_b30s.Text = Properties.Resources.STRING_SET_PARKEVENT_END_30SEC;
            this.radio_ParkRecEnd_b1m.Text = Properties.Resources.STRING_SET_PARKEVENT_END_1MIN;
            this.radio_ParkRecEnd_b3m.Text = Properties.Resources.STRING_SET_PARKEVENT_END_3MIN;

            this.tabPageVideo.Text = Properties.Resources.STRING_SET_VIDEOREC;
            this.labelAudioRec.Text = Properties.Resources.STRING_SET_VIDEO_AUDIO;
            this.radioAudioRec_Off.Text = Properties.Resources.STRING_SET_OFF;
            this.radioAudioRec_On.Text = Properties.Resources.STRING_SET_ON;
            this.labelOverWriteManual.Text = Properties.Resources.STRING_SET_MANUALREC_OVERWRITE;
            this.radio_ManualRecOverWrite_Off.Text = Properties.Resources.STRING_OFF;
            this.radio_ManualRecOverWrite_On.Text = Properties.Resources.STRING_ON;
            this.labelOverWriteEvent.Text = Properties.Resources.STRING_SET_EVENTREC_OVERWRITE;
            this.radio_EventRecOverWrite_Off.Text = Properties.Resources.STRING_OFF;
            this.radio_EventRecOverWrite_On.Text = Properties.Resources.STRING_ON;
            this.labelVideoQuality.Text = Properties.Resources.STRING_SET_VIDEO_QUALITY;
            this.radioVideoQuality_VeryHigh.Text = Properties.Resources.STRING_SET_VIDEO_QUALITY_ULTRAHIGH;
            this.radioVideoQuality_High.Text = Properties.Resources.STRING_SET_VIDEO_QUALITY_HIGH;
            this.radioVideoQuality_Normal.Text = Properties.Resources.STRING_SET_VIDEO_QUALITY_NORMAL;
            this.radioVideoQuality_Long.Text = Properties.Resources.STRING_SET_VIDEO_QUALITY_LONG;
            this.labelEventSense.Text = Properties.Resources.STRING_SET_EVENTREC_SENSIBILITY;
            this.label_EventRecSens_Low.Text = Properties.Resources.STRING_SET_SENSIBILITY_LOW;
            this.label_EventRecSens_High.Text = Properties.Resources.STRING_SET_SENSIBILITY_HIGH;
            this.tabPageSystem.Text = Properties.Resources.STRING_SET_SYSTEM;
            this.labelGuideVolume.Text = Properties.Resources.STRING_SET_GUIDANCE_VOLUME;
            this.labelPlayVolume.Text = Properties.Resources.STRING_SET_PLAYBACK_VOLUME;
            this.labelTimezone.Text = Properties.Resources.STRING_SET_TIMEZONE;
            this.labelTimeZone_Info.Text = Properties.Resources.STRING_SET_TIMEZONE_CAUTION;
            this.tabPageWifi.Text = Properties.Resources.STRING_SET_WIFI;
            this.labelWiFi_PassReset.Text = Properties.Resources.STRING_SET_WIFI_RESET_PASS;
            this.labelWifi_Info.Text = Properties.Resources.STRING_SET_WIFI_RESET_PASS_INFO;
            this.chBoxWiFi_PassReset.Text = Properties.Resources.STRING_SET_WIFI_RESET_PASSWORD;
            this.buttonDefault.Text = Properties.Resources.STRING_SET_INITIALIZE;
            this.buttonCancel.Text = Properties.Resources.STRING_CANCEL;
            this.buttonOK.Text = Properties.Resources.STRING_OK;

            // Each tooltip is added to the components container, so it is released when Dispose
            // disposes that container; AutoPopDelay of 10000 ms keeps the text up for ten seconds.
            Action<Control, String> toolTip_set = (Control c, String str) =>
            {
                ToolTip toolTip = new ToolTip(components);
                toolTip.AutoPopDelay = 10000;
                toolTip.SetToolTip(c, str);
            };

            toolTip_set(this.picBox_ParkRecTime, Properties.Resources.STRING_SET_PARKEVENT_TIME_INFO);
            toolTip_set(this.picBox_ParkOverWrite, Properties.Resources.STRING_SET_PARKEVENT_OVERWRITE_INFO);
            toolTip_set(this.picBox_ParkRecSense, Properties.Resources.STRING_SET_PARKEVENT_SENSIBILITY_INFO);
            toolTip_set(this.picBox_ParkRecStart, Properties.Resources.STRING_SET_PARKEVENT_START_INFO);
            toolTip_set(this.picBox_ParkRecEnd, Properties.Resources.STRING_SET_PARKEVENT_END_INFO);
            toolTip_set(this.picBox_RecordAudio, Properties.Resources.STRING_SET_VIDEO_AUDIO_INFO);
            toolTip_set(this.picBox_ManualRecOverWrite, Properties.Resources.STRING_SET_MANUALREC_OVERWRITE_INFO);
            toolTip_set(this.picBox_EventRecOverWrite, Properties.Resources.STRING_SET_EVENTREC_OVERWRITE_INFO);
            toolTip_set(this.picBox_VideoQuality, Properties.Resources.STRING_SET_VIDEO_QUALITY_INFO);
            toolTip_set(this.picBox_EventRecSens, Properties.Resources.STRING_SET_EVENTREC_SENSIBILITY_INFO);
            toolTip_set(this.picBox_GuideVolume, Properties.Resources.STRING_SET_GUIDANCE_VOLUME_INFO);
            toolTip_set(this.picBox_PlayVolume, Properties.Resources.STRING_SET_PLAYBACK_VOLUME_INFO);
            toolTip_set(this.picBox_Timezone, Properties.Resources.STRING_SET_TIMEZONE_INFO);

            // 再生ボリューム設定は非表示
            labelPlayVolume.Visible = picBox_PlayVolume.Visible = panelPlayVolume.Visible = false;
            // The tab control's style objects are set again here from the colour fields, which
            // replace the values the designer code assigned to them.
            tabControl.NormalTabs.BackColor = tabNormalColor;
            tabControl.NormalTabs.TextColor = tabNormalText;
            tabControl.ActiveTabs.BackColor = tabSelectColor;
            tabControl.ActiveTabs.TextColor = tabSelectText;
            tabControl.BgColor = tabBgColor;
            tabControl.NormalTabs.Border.Width = 0;
            tabControl.ActiveTabs.Border.Color = borderActiveColor;
            tabControl.ActiveTabs.Border.Width = borderActiveWidth;

            // The Wi-Fi page is not in this assignment; its colour comes from the designer code.
            this.tabPageParkining.BackColor = tabPageVideo.BackColor = tabPageSystem.BackColor =
                tabSelectColor;

            // Sets range and start value of a slider, skipping a null control; sensitivity sliders
            // span 0–4 and volume sliders 0–5, and DefaultSetting then moves each to its real
            // value.
            Action<TrackBarCustom.FakeTrackBar, int, int, int> ftb_ValueSet = (TrackBarCustom.FakeTrackBar ftb, int max, int min, int std) =>
            {
                if (ftb != null)
                {
                    ftb.Maximum = max;
                    ftb.Minimum = min;
                    ftb.Value = std;
                }
            };

            ftb_ValueSet(this.trackBar_ParkRecSense, 4, 0, 0);
            ftb_ValueSet(this.trackBar_EventRecSense, 4, 0, 0);
            ftb_ValueSet(trackBar_Guidance, 5, 0, 0);
            ftb_ValueSet(trackBar_PlayVolume, 5, 0, 0);

            // Puts every control into a known state before any file is read, so a setting that
            // fails to load keeps a default.
            this.DefaultSetting();

            // Path.Combine only joins the parts, so a settings directory E:\ gives E:\.\SYSTEM,
            // which the file system resolves to E:\SYSTEM.
            this.fileLocation = Path.Combine(settingDirectory_, ".\\SYSTEM");
            filePath = Path.Combine(fileLocation, "settings.bin");
            filePath_old = Path.Combine(fileLocation, "settings.old");

            // 起動時設定を初期化します
            this.DefaultSetting();

            // settings.old is tried first and settings.bin only if that fails; the message appears
            // only when both fail, and controls then keep the defaults.
            if (!LoadConfig(filePath_old))
            {
                if (!this.LoadConfig(filePath))
                {
                    MessageBox.Show(Properties.Resources.STRING_SET_FILE_NONREAD);
                }
            }

            // Shows "----" after the caption when no version was loaded (null or empty).
            labelDrvVersion.Text = Properties.Resources.STRING_SET_DRV_VERSION +
                (string.IsNullOrEmpty(drvVersion) ? "----" : drvVersion);
        }

        #endregion

        #region 破棄

        /// <summary>
        /// Disposing components also releases the tooltips created in the constructor.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region 初期設定

        /// <summary>
        /// 初期設定
        /// </summary>
        private void DefaultSetting()
        {
            // A new SettingParam holds the Defaults values, so this resets every control that has
            // a stored value; the hidden play-volume slider is not touched.
            SettingParam param = new SettingParam();

            // パーキング時間
            this.radiosParkRecTime[param.ParkRecTime].Checked = true;

            // パーキングイベント録画
            this.radiosParkRecOverWrite[param.ParkRecOverWrite].Checked = true;

            // パーキング振動感度
            this.trackBar_ParkRecSense.Value = param.ParkRecSense;

            // パーキング開始
            this.radiosParkRecStart[param.ParkRecStart].Checked = true;

            //パーキング終了
            this.radiosParkRecEnd[param.ParkRecEnd].Checked = true;

            // 音声録音
            this.radiosRecordAudio[param.RecordAudio].Checked = true;

            // イベント感度
            this.trackBar_EventRecSense.Value = param.EventRecSense;

            // 手動録画上書き
            this.radiosManualOverWrite[param.ManualOverWrite].Checked = true;

            // イベント録画上書き
            this.radiosEventOverWrite[param.EventOverWrite].Checked = true;
            
            // 録画画質
            this.radiosVideoQuality[param.VideoQuality].Checked = true;
        
            // ガイダンスボリューム
            this.trackBar_Guidance.Value = param.GuidanceVolume;

            // The Wi-Fi reset box defaults to unchecked, so a save writes 0 to that byte unless
            // the user ticks it.
            chBoxWiFi_PassReset.Checked = param.WiFiPassReset;
        }

        #endregion

        #region Event

        #region ロード

        /// <summary>
        /// 設定ロード
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SettingWindow_Load(object sender, EventArgs e)
        {
            // ボタンの位置を補正しています
            this.picBox_ParkRecTime.Left = this.labelParkRecTime.Right;
            // Runs when the form loads, after texts and fonts are final; each AutoSize label now
            // has its real width, so each help icon is moved to start at its label's right edge.
            this.picBox_ParkOverWrite.Left = this.labelParkOverWrite.Right;
            this.picBox_ParkRecSense.Left = this.labelParkSense.Right;
            this.picBox_ParkRecStart.Left = this.labelParkStart.Right;
            this.picBox_ParkRecEnd.Left = this.labelParkEnd.Right;

            this.picBox_RecordAudio.Left = this.labelAudioRec.Right;
            this.picBox_ManualRecOverWrite.Left = this.labelOverWriteManual.Right;
            this.picBox_EventRecOverWrite.Left = this.labelOverWriteEvent.Right;
            this.picBox_VideoQuality.Left = this.labelVideoQuality.Right;
            this.picBox_EventRecSens.Left = this.labelEventSense.Right;

            this.picBox_VideoQuality.Left = this.labelVideoQuality.Right;
            this.picBox_RecordAudio.Left = this.labelAudioRec.Right;

            this.picBox_GuideVolume.Left = this.labelGuideVolume.Right;
            this.picBox_PlayVolume.Left = this.labelPlayVolume.Right;
            this.picBox_Timezone.Left = this.labelTimezone.Right;
        }

        #endregion

        #region トラックバー

        /// <summary>
        /// 振動検知感度 - 表示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TrackBar_ParkRecSense_ValueChanged(object sender, EventArgs e)
        {
            // The slider runs 0–4 but is shown as 1–5, so a stored sensitivity of 2 is displayed
            // as "3".
            this.label_ParkRecSenseValue.Text = (this.trackBar_ParkRecSense.Value + 1).ToString();
        }

        /// <summary>
        /// イベント検知感度 - 表示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TrackBar_EventRecSense_ValueChanged(object sender, EventArgs e)
        {
            // Same one-based display as the parking sensitivity: value 3 shows "4".
            this.label_EventRecSenseValue.Text = (this.trackBar_EventRecSense.Value + 1).ToString();
        }

        /// <summary>
        /// ブザー音量 - 表示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TrackBarBuzzer_ValueChanged(object sender, EventArgs e)
        {
            // Zero is shown as the localized "off" text and 1–5 as the number itself.
            if (this.trackBar_PlayVolume.Value == 0)
            {
                this.label_PlaybackVolume.Text = Properties.Resources.STRING_SET_OFF;
            }
            else
            {
                this.label_PlaybackVolume.Text = this.trackBar_PlayVolume.Value.ToString();
            }
        }

        /// <summary>
        /// ガイダンス音量 - 表示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TrackBarGuidance_ValueChanged(object sender, EventArgs e)
        {
            // As with playback volume, zero shows the "off" text; the default 3 shows "3".
            if (this.trackBar_Guidance.Value == 0)
            {
                this.labelGuidanceVol.Text = Properties.Resources.STRING_SET_OFF;
            }
            else
            {
                this.labelGuidanceVol.Text = this.trackBar_Guidance.Value.ToString();
            }
        }

        #endregion

        #region 各種ボタン

        /// <summary>
        /// 初期化ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonDefault_Click(object sender, EventArgs e)
        {
            // Reset needs a Yes; it changes only the controls, and nothing is written until OK is
            // confirmed.
            DialogResult result =
                MessageBox.Show(Properties.Resources.STRING_SET_INITIALIZE_CONFIRM,
                Properties.Resources.STRING_COMFIRM, MessageBoxButtons.YesNo);

            // Any answer other than Yes leaves the current values untouched.
            if (result == DialogResult.Yes)
            {
                this.DefaultSetting();
            }
        }

        /// <summary>
        /// 設定を保存しますか
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonOK_Click(object sender, EventArgs e)
        {
            // Saving needs a Yes; on No the dialog stays open with the edits intact.
            DialogResult result =
                MessageBox.Show(Properties.Resources.STRING_SET_CONFIRM_SAVE,
                Properties.Resources.STRING_COMFIRM, MessageBoxButtons.YesNo);

            if (result == DialogResult.Yes)
            {
                // The dialog closes after the save attempt whether it succeeded or not, as
                // SaveToFile reports failures only with a message box.
                this.SaveToFile();
                this.Close();
            }
        }

        /// <summary>
        /// キャンセルしますか
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            // Closes without writing, discarding any edits.
            this.Close();
        }

        #endregion

        #endregion

        #region ロード, セーブ

        /// <summary>
        /// Loads one file through SettingParam.LoadSetting and applies each value as an index or
        /// slider value; it returns false on a read failure or any exception. A stored index
        /// outside a radio list throws inside the try, and any controls set before that point keep
        /// their new values.
        /// </summary>
        private bool LoadConfig(string filePath_)
        {
            try
            {
                SettingParam param = new SettingParam();
                // -1 means the header, model ID or checksum check failed, or reading threw; in
                // those cases no control is changed.
                if(param.LoadSetting(filePath_) == -1)
                    return false;

                // パーキング時間
                this.radiosParkRecTime[param.ParkRecTime].Checked = true;

                // パーキングイベント録画
                this.radiosParkRecOverWrite[param.ParkRecOverWrite].Checked = true;

                // パーキング振動感度
                this.trackBar_ParkRecSense.Value = param.ParkRecSense;

                // パーキング開始
                this.radiosParkRecStart[param.ParkRecStart].Checked = true;

                //パーキング終了
                this.radiosParkRecEnd[param.ParkRecEnd].Checked = true;

                // 音声録音
                this.radiosRecordAudio[param.RecordAudio].Checked = true;

                // イベント感度
                this.trackBar_EventRecSense.Value = param.EventRecSense;

                // 手動録画上書き
                this.radiosManualOverWrite[param.ManualOverWrite].Checked = true;

                // イベント録画上書き
                this.radiosEventOverWrite[param.EventOverWrite].Checked = true;

                // 録画画質
                this.radiosVideoQuality[param.VideoQuality].Checked = true;

                // ガイダンスボリューム
                this.trackBar_Guidance.Value = param.GuidanceVolume;

                this.chBoxWiFi_PassReset.Checked = param.WiFiPassReset;

                // Kept so a later save can write the version back, and shown in labelDrvVersion by
                // the constructor.
                this.drvVersion = param.DrvVersion;

                // May be null when the loaded file was shorter than 2304 bytes; SaveSetting then
                // writes zeros in its place.
                this.diagnoctic = param.Diagnoctic;
            }
            catch
            {
                // Any exception counts as a failed load, which makes the constructor try the next
                // file.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Copies the control state into a SettingParam and saves it to the given path; it returns
        /// true only when SaveSetting reports 0, and any exception gives false.
        /// </summary>
        private bool SaveConfig(string filePath_)
        {
            try
            {
                // Returns the index of the first checked button, or -1 when none is checked; with
                // one button checked per panel, checking Normal in radiosVideoQuality gives 2.
                Func<List<RadioButton>, int> getIndex = delegate (List<RadioButton> radios)
                {
                    var checkedIndices = radios
                        .Select((obj, index) => new { obj, index })
                        .Where((dat) => dat.obj.Checked)
                        .Select((d) => d.index);
                    // Count() and First() each run the query again, which is harmless on a small
                    // in-memory list.
                    if (0 < checkedIndices.Count())
                    {
                        return checkedIndices.First();
                    }
                    else
                        return -1;
                };

                // TimeZone is not set here, so the constructor's value is used, and SaveSetting
                // does not write that field.
                SettingParam param = new SettingParam();
                param.ParkRecTime = getIndex(this.radiosParkRecTime);
                param.ParkRecOverWrite = getIndex(this.radiosParkRecOverWrite);
                param.ParkRecSense = this.trackBar_ParkRecSense.Value;
                param.ParkRecStart = getIndex(this.radiosParkRecStart);
                param.ParkRecEnd = getIndex(this.radiosParkRecEnd);
                param.RecordAudio = getIndex(this.radiosRecordAudio);
                param.EventRecSense = this.trackBar_EventRecSense.Value;
                param.ManualOverWrite = getIndex(this.radiosManualOverWrite);
                param.EventOverWrite = getIndex(this.radiosEventOverWrite);
                param.VideoQuality = getIndex(this.radiosVideoQuality);
                param.GuidanceVolume = this.trackBar_Guidance.Value;
                param.WiFiPassReset = this.chBoxWiFi_PassReset.Checked;
                param.DrvVersion = drvVersion;
                param.Diagnoctic = diagnoctic;

                // SaveSetting returns 0 on success and -1 on any exception.
                return param.SaveSetting(filePath_) == 0;
            }
            catch
            {
                // Any exception while reading the controls counts as a failed save.
                return false;
            }
        }
        #endregion

        #region プライベートメソッド

        #region ロード、セーブ

        /// <summary>
        /// 設定の保存
        /// </summary>
        private void SaveToFile()
        {
            // DriveInfo looks at the drive holding the SYSTEM folder; when that drive is not
            // ready, the user is told and the dialog closes without writing.
            DriveInfo di = new DriveInfo(this.fileLocation);
            
            if (false == di.IsReady)
            {
                MessageBox.Show(Properties.Resources.STRING_SET_NONWRITE);
                this.Close();
                return;
            }

            try
            {
                // Creates the SYSTEM folder on a fresh card; a failure to create it shows the same
                // "cannot write" message and closes the dialog.
                if (Directory.Exists(this.fileLocation) == false)
                {
                    Directory.CreateDirectory(this.fileLocation);
                }
            }
            catch
            {
                MessageBox.Show(Properties.Resources.STRING_SET_NONWRITE);
                this.Close();
                return;
            }

            // Only settings.bin is written; settings.old is never rewritten here.
            if (SaveConfig(filePath))
            {
                // Deleting settings.old after a good save matters, because the constructor and
                // SettingParam.Read both prefer settings.old and would otherwise load the older
                // values.
                if (File.Exists(filePath_old))
                {
                    try
                    {
                        File.Delete(filePath_old);
                    }
                    catch (Exception e)
                    {
                        // A failed delete is only logged; the save still counts as done.
                        MainForm.Log.Write(e.ToString());
                    }
                }

                // Confirms the save only after SaveConfig succeeds.
                MessageBox.Show(Properties.Resources.STRING_SET_SAVE);
            }
            else
            {
                // Shown when SettingParam.SaveSetting returned -1.
                MessageBox.Show(Properties.Resources.STRING_SET_NONWRITE);
            }
        }
        #endregion

        #endregion

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// Owns the tooltips and any other components the designer code adds; Dispose releases them
        /// with the form.
        /// </summary>
        private System.ComponentModel.IContainer components = new System.ComponentModel.Container();

        /// <summary>
        /// Builds all controls, sizes, positions, designer default checks and event hookups; the
        /// constructor then replaces texts, fonts and colours, and DefaultSetting replaces the
        /// checked states.
        /// </summary>
        private void InitializeComponent()
        {
            OriginalTabControl.TabProperties tabProperties1 = new OriginalTabControl.TabProperties();
            OriginalTabControl.Borders borders1 = new OriginalTabControl.Borders();
            OriginalTabControl.TabProperties tabProperties2 = new OriginalTabControl.TabProperties();
            OriginalTabControl.Borders borders2 = new OriginalTabControl.Borders();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingWindow));
            this.buttonCancel = new Button();
            this.buttonOK = new Button();
            this.labelDrvVersion = new Label();
            this.buttonDefault = new Button();
            this.tabControl = new OriginalTabControl();
            this.tabPageParkining = new TabPage();
            this.picBox_ParkRecEnd = new PictureBox();
            this.labelParkEnd = new Label();
            this.panelParkEnd = new Panel();
            this.radio_ParkRecEnd_b1m = new RadioButton();
            this.radio_ParkRecEnd_b3m = new RadioButton();
            this.radio_ParkRecEnd_Off = new RadioButton();
            this.radio_ParkRecEnd_b30s = new RadioButton();
            this.labelParkOverWrite = new Label();
            this.picBox_ParkOverWrite = new PictureBox();
            this.panelParkOverWrite = new Panel();
            this.radio_ParkOverWrite_On = new RadioButton();
            this.radio_ParkOverWrite_Off = new RadioButton();
            this.picBox_ParkRecStart = new PictureBox();
            this.picBox_ParkRecSense = new PictureBox();
            this.labelParkStart = new Label();
            this.picBox_ParkRecTime = new PictureBox();
            this.panelParkStart = new Panel();
            this.radio_ParkRecStart_Off = new RadioButton();
            this.radio_ParkRecStart_a3m = new RadioButton();
            this.radio_ParkRecStart_a1m = new RadioButton();
            this.radio_ParkRecStart_a30s = new RadioButton();
            this.labelParkRecTime = new Label();
            this.panelParkRecTime = new Panel();
            this.radioParkEventTime_Off = new RadioButton();
            this.radioParkEventTime_15sec = new RadioButton();
            this.radioParkEventTime_1min = new RadioButton();
            this.radioParkEventTime_30sec = new RadioButton();
            this.labelParkSense = new Label();
            this.panelParkSense = new Panel();
            this.label_ParkRecSenseValue = new Label();
            this.trackBar_ParkRecSense = new TrackBarCustom.FakeTrackBar();
            this.label_ParkEventSens_High = new Label();
            this.label_ParkEventSens_Low = new Label();
            this.tabPageVideo = new TabPage();
            this.labelOverWriteEvent = new Label();
            this.picBox_EventRecOverWrite = new PictureBox();
            this.panelOverWriteEvent = new Panel();
            this.radio_EventRecOverWrite_On = new RadioButton();
            this.radio_EventRecOverWrite_Off = new RadioButton();
            this.labelOverWriteManual = new Label();
            this.picBox_ManualRecOverWrite = new PictureBox();
            this.panelOverWriteManual = new Panel();
            this.radio_ManualRecOverWrite_On = new RadioButton();
            this.radio_ManualRecOverWrite_Off = new RadioButton();
            this.labelAudioRec = new Label();
            this.picBox_RecordAudio = new PictureBox();
            this.panelAudioRec = new Panel();
            this.radioAudioRec_Off = new RadioButton();
            this.labelVideoQuality = new Label();
            this.picBox_VideoQuality = new PictureBox();
            this.panelVideoQuality = new Panel();
            this.radioVideoQuality_High = new RadioButton();
            this.radioVideoQuality_VeryHigh = new RadioButton();
            this.radioVideoQuality_Long = new RadioButton();
            this.radioVideoQuality_Normal = new RadioButton();
            this.labelEventSense = new Label();
            this.picBox_EventRecSens = new PictureBox();
            this.panelEventSense = new Panel();
            this.label_EventRecSenseValue = new Label();
            this.trackBar_EventRecSense = new TrackBarCustom.FakeTrackBar();
            this.label_EventRecSens_Low = new Label();
            this.label_EventRecSens_High = new Label();
            this.tabPageSystem = new TabPage();
            this.picBox_Timezone = new PictureBox();
            this.labelTimezone = new Label();
            this.panelTimezone = new Panel();
            this.labelTimeZone_Info = new Label();
            this.comboTimeZone = new ComboBox();
            this.picBox_PlayVolume = new PictureBox();
            this.labelPlayVolume = new Label();
            this.panelPlayVolume = new Panel();
            this.trackBar_PlayVolume = new TrackBarCustom.FakeTrackBar();
            this.panel2 = new Panel();
            this.label_PlaybackVolume = new Label();
            this.picBox_GuideVolume = new PictureBox();
            this.labelGuideVolume = new Label();
            this.panelGuideVolume = new Panel();
            this.panel4 = new Panel();
            this.trackBar_Guidance = new TrackBarCustom.FakeTrackBar();
            this.labelGuidanceVol = new Label();
            this.tabPageWifi = new TabPage();
            this.labelWiFi_PassReset = new Label();
            this.panel1 = new Panel();
            this.chBoxWiFi_PassReset = new CheckBox();
            this.labelWifi_Info = new Label();
            this.radioAudioRec_On = new RadioButton();
            this.tabControl.SuspendLayout();
            this.tabPageParkining.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_ParkRecEnd)).BeginInit();
            this.panelParkEnd.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_ParkOverWrite)).BeginInit();
            this.panelParkOverWrite.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_ParkRecStart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_ParkRecSense)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_ParkRecTime)).BeginInit();
            this.panelParkStart.SuspendLayout();
            this.panelParkRecTime.SuspendLayout();
            this.panelParkSense.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar_ParkRecSense)).BeginInit();
            this.tabPageVideo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_EventRecOverWrite)).BeginInit();
            this.panelOverWriteEvent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_ManualRecOverWrite)).BeginInit();
            this.panelOverWriteManual.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_RecordAudio)).BeginInit();
            this.panelAudioRec.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_VideoQuality)).BeginInit();
            this.panelVideoQuality.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_EventRecSens)).BeginInit();
            this.panelEventSense.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar_EventRecSense)).BeginInit();
            this.tabPageSystem.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_Timezone)).BeginInit();
            this.panelTimezone.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_PlayVolume)).BeginInit();
            this.panelPlayVolume.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar_PlayVolume)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_GuideVolume)).BeginInit();
            this.panelGuideVolume.SuspendLayout();
            this.panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar_Guidance)).BeginInit();
            this.tabPageWifi.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonCancel.FlatStyle = FlatStyle.Flat;
            this.buttonCancel.Font = new Font("メイリオ", 9.5F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.buttonCancel.Location = new Point(440, 526);
            this.buttonCancel.Margin = new Padding(3, 4, 3, 4);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(90, 30);
            this.buttonCancel.TabIndex = 18;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.ButtonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonOK.FlatStyle = FlatStyle.Flat;
            this.buttonOK.Font = new Font("メイリオ", 9.5F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.buttonOK.Location = new Point(344, 526);
            this.buttonOK.Margin = new Padding(3, 4, 3, 4);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(90, 30);
            this.buttonOK.TabIndex = 17;
            this.buttonOK.Text = "ＯＫ";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler(this.ButtonOK_Click);
            // 
            // labelDrvVersion
            // 
            this.labelDrvVersion.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.labelDrvVersion.AutoSize = true;
            this.labelDrvVersion.Font = new Font("Meiryo UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.labelDrvVersion.Location = new Point(4, 532);
            this.labelDrvVersion.Name = "labelDrvVersion";
            this.labelDrvVersion.Size = new Size(162, 17);
            this.labelDrvVersion.TabIndex = 100;
            this.labelDrvVersion.Text = "ドライブレコーダーのバージョン:";
            // 
            // buttonDefault
            // 
            this.buttonDefault.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonDefault.FlatStyle = FlatStyle.Flat;
            this.buttonDefault.Font = new Font("メイリオ", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.buttonDefault.Location = new Point(223, 526);
            this.buttonDefault.Name = "buttonDefault";
            this.buttonDefault.Size = new Size(115, 30);
            this.buttonDefault.TabIndex = 101;
            this.buttonDefault.Text = "Default Setting";
            this.buttonDefault.UseVisualStyleBackColor = true;
            this.buttonDefault.Click += new EventHandler(this.ButtonDefault_Click);
            // 
            // tabControl
            // 
            tabProperties1.BackColor = Color.FromArgb(48, 48, 48);
            borders1.Color = Color.FromArgb(48, 48, 48);
            borders1.Width = 0F;
            tabProperties1.Border = borders1;
            tabProperties1.TextColor = Color.White;
            this.tabControl.ActiveTabs = tabProperties1;
            this.tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tabControl.BgColor = Color.FromArgb(6, 6, 6);
            this.tabControl.Controls.Add(this.tabPageParkining);
            this.tabControl.Controls.Add(this.tabPageVideo);
            this.tabControl.Controls.Add(this.tabPageSystem);
            this.tabControl.Controls.Add(this.tabPageWifi);
            this.tabControl.Font = new Font("メイリオ", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.tabControl.ItemSize = new Size(130, 30);
            this.tabControl.Location = new Point(0, 0);
            this.tabControl.Margin = new Padding(0);
            this.tabControl.Multiline = true;
            this.tabControl.Name = "tabControl";
            tabProperties2.BackColor = Color.FromArgb(6, 6, 6);
            borders2.Color = Color.Empty;
            borders2.Width = 1F;
            tabProperties2.Border = borders2;
            tabProperties2.TextColor = Color.FromArgb(160, 160, 160);
            this.tabControl.NormalTabs = tabProperties2;
            this.tabControl.Padding = new Point(0, 0);
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new Size(535, 521);
            this.tabControl.SizeMode = TabSizeMode.Fixed;
            this.tabControl.TabIndex = 99;
            this.tabControl.TabSize = new Size(130, 30);
            // 
            // tabPageParkining
            // 
            this.tabPageParkining.BackColor = Color.FromArgb(48, 48, 48);
            this.tabPageParkining.Controls.Add(this.picBox_ParkRecEnd);
            this.tabPageParkining.Controls.Add(this.labelParkEnd);
            this.tabPageParkining.Controls.Add(this.panelParkEnd);
            this.tabPageParkining.Controls.Add(this.labelParkOverWrite);
            this.tabPageParkining.Controls.Add(this.picBox_ParkOverWrite);
            this.tabPageParkining.Controls.Add(this.panelParkOverWrite);
            this.tabPageParkining.Controls.Add(this.picBox_ParkRecStart);
            this.tabPageParkining.Controls.Add(this.picBox_ParkRecSense);
            this.tabPageParkining.Controls.Add(this.labelParkStart);
            this.tabPageParkining.Controls.Add(this.picBox_ParkRecTime);
            this.tabPageParkining.Controls.Add(this.panelParkStart);
            this.tabPageParkining.Controls.Add(this.labelParkRecTime);
            this.tabPageParkining.Controls.Add(this.panelParkRecTime);
            this.tabPageParkining.Controls.Add(this.labelParkSense);
            this.tabPageParkining.Controls.Add(this.panelParkSense);
            this.tabPageParkining.Font = new Font("メイリオ", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.tabPageParkining.Location = new Point(4, 34);
            this.tabPageParkining.Margin = new Padding(3, 4, 3, 4);
            this.tabPageParkining.Name = "tabPageParkining";
            this.tabPageParkining.Padding = new Padding(3, 4, 3, 4);
            this.tabPageParkining.Size = new Size(527, 483);
            this.tabPageParkining.TabIndex = 1;
            this.tabPageParkining.Text = "PARKING";
            // 
            // picBox_ParkRecEnd
            // 
            this.picBox_ParkRecEnd.BackColor = Color.Transparent;
            this.picBox_ParkRecEnd.BackgroundImage = (Image)resources.GetObject("picBox_ParkRecEnd.BackgroundImage");
            this.picBox_ParkRecEnd.BackgroundImageLayout = ImageLayout.Zoom;
            this.picBox_ParkRecEnd.Location = new Point(205, 182);
            this.picBox_ParkRecEnd.Margin = new Padding(3, 4, 3, 4);
            this.picBox_ParkRecEnd.Name = "picBox_ParkRecEnd";
            this.picBox_ParkRecEnd.Size = new Size(30, 18);
            this.picBox_ParkRecEnd.SizeMode = PictureBoxSizeMode.Zoom;
            this.picBox_ParkRecEnd.TabIndex = 73;
            this.picBox_ParkRecEnd.TabStop = false;
            // 
            // labelParkEnd
            // 
            this.labelParkEnd.AutoSize = true;
            this.labelParkEnd.Font = new Font("メイリオ", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.labelParkEnd.Location = new Point(35, 180);
            this.labelParkEnd.Margin = new Padding(4, 0, 4, 0);
            this.labelParkEnd.Name = "labelParkEnd";
            this.labelParkEnd.Size = new Size(170, 21);
            this.labelParkEnd.TabIndex = 74;
            this.labelParkEnd.Text = "Parking Rec end timing";
            // 
            // panelParkEnd
            // 
            this.panelParkEnd.BorderStyle = BorderStyle.FixedSingle;
            this.panelParkEnd.Controls.Add(this.radio_ParkRecEnd_b1m);
            this.panelParkEnd.Controls.Add(this.radio_ParkRecEnd_b3m);
            this.panelParkEnd.Controls.Add(this.radio_ParkRecEnd_Off);
            this.panelParkEnd.Controls.Add(this.radio_ParkRecEnd_b30s);
            this.panelParkEnd.Font = new Font("メイリオ", 10F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.panelParkEnd.Location = new Point(17, 192);
            this.panelParkEnd.Margin = new Padding(3, 4, 3, 4);
            this.panelParkEnd.Name = "panelParkEnd";
            this.panelParkEnd.Size = new Size(490, 80);
            this.panelParkEnd.TabIndex = 50;
            // 
            // radio_ParkRecEnd_b1m
            // 
            this.radio_ParkRecEnd_b1m.AutoSize = true;
            this.radio_ParkRecEnd_b1m.Location = new Point(25, 42);
            this.radio_ParkRecEnd_b1m.Margin = new Padding(3, 4, 3, 4);
            this.radio_ParkRecEnd_b1m.Name = "radio_ParkRecEnd_b1m";
            this.radio_ParkRecEnd_b1m.Size = new Size(112, 25);
            this.radio_ParkRecEnd_b1m.TabIndex = 3;
            this.radio_ParkRecEnd_b1m.Text = "Before 1min";
            this.radio_ParkRecEnd_b1m.UseVisualStyleBackColor = true;
            // 
            // radio_ParkRecEnd_b3m
            // 
            this.radio_ParkRecEnd_b3m.AutoSize = true;
            this.radio_ParkRecEnd_b3m.Location = new Point(235, 42);
            this.radio_ParkRecEnd_b3m.Margin = new Padding(3, 4, 3, 4);
            this.radio_ParkRecEnd_b3m.Name = "radio_ParkRecEnd_b3m";
            this.radio_ParkRecEnd_b3m.Size = new Size(117, 25);
            this.radio_ParkRecEnd_b3m.TabIndex = 4;
            this.radio_ParkRecEnd_b3m.Text = "Before 3 min";
            this.radio_ParkRecEnd_b3m.UseVisualStyleBackColor = true;
            // 
            // radio_ParkRecEnd_Off
            // 
            this.radio_ParkRecEnd_Off.AutoSize = true;
            this.radio_ParkRecEnd_Off.Location = new Point(25, 12);
            this.radio_ParkRecEnd_Off.Margin = new Padding(3, 4, 3, 4);
            this.radio_ParkRecEnd_Off.Name = "radio_ParkRecEnd_Off";
            this.radio_ParkRecEnd_Off.Size = new Size(55, 25);
            this.radio_ParkRecEnd_Off.TabIndex = 1;
            this.radio_ParkRecEnd_Off.Text = "OFF";
            this.radio_ParkRecEnd_Off.UseVisualStyleBackColor = true;
            // 
            // radio_ParkRecEnd_b30s
            // 
            this.radio_ParkRecEnd_b30s.AutoSize = true;
            this.radio_ParkRecEnd_b30s.Checked = true;
            this.radio_ParkRecEnd_b30s.Location = new Point(235, 12);
            this.radio_ParkRecEnd_b30s.Margin = new Padding(3, 4, 3, 4);
            this.radio_ParkRecEnd_b30s.Name = "radio_ParkRecEnd_b30s";
            this.radio_ParkRecEnd_b30s.Size = new Size(122, 25);
            this.radio_ParkRecEnd_b30s.TabIndex = 2;
            this.radio_ParkRecEnd_b30s.TabStop = true;
            this.radio_ParkRecEnd_b30s.Text = "Before 30 sec";
            this.radio_ParkRecEnd_b30s.UseVisualStyleBackColor = true;
            // 
            // labelParkOverWrite
            // 
            this.labelParkOverWrite.AutoSize = true;
            this.labelParkOverWrite.Font = new Font("メイリオ", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.labelParkOverWrite.Location = new Point(35, 279);
            this.labelParkOverWrite.Margin = new Padding(4, 0, 4, 0);
            this.labelParkOverWrite.Name = "labelParkOverWrite";
            this.labelParkOverWrite.Size = new Size(78, 21);
            this.labelParkOverWrite.TabIndex = 71;
            this.labelParkOverWrite.Text = "Overwrite";
            // 
            // picBox_ParkOverWrite
            // 
            this.picBox_ParkOverWrite.BackColor = Color.Transparent;
            this.picBox_ParkOverWrite.BackgroundImage = (Image)resources.GetObject("picBox_ParkOverWrite.BackgroundImage");
            this.picBox_ParkOverWrite.BackgroundImageLayout = ImageLayout.Zoom;
            this.picBox_ParkOverWrite.Location = new Point(114, 281);
            this.picBox_ParkOverWrite.Margin = new Padding(3, 4, 3, 4);
            this.picBox_ParkOverWrite.Name = "picBox_ParkOverWrite";
            this.picBox_ParkOverWrite.Size = new Size(30, 18);
            this.picBox_ParkOverWrite.SizeMode = PictureBoxSizeMode.Zoom;
            this.picBox_ParkOverWrite.TabIndex = 72;
            this.picBox_ParkOverWrite.TabStop = false;
            // 
            // panelParkOverWrite
            // 
            this.panelParkOverWrite.BorderStyle = BorderStyle.FixedSingle;
            this.panelParkOverWrite.Controls.Add(this.radio_ParkOverWrite_On);
            this.panelParkOverWrite.Controls.Add(this.radio_ParkOverWrite_Off);
            this.panelParkOverWrite.Font = new Font("メイリオ", 10F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.panelParkOverWrite.Location = new Point(17, 291);
            this.panelParkOverWrite.Margin = new Padding(3, 4, 3, 4);
            this.panelParkOverWrite.Name = "panelParkOverWrite";
            this.panelParkOverWrite.Size = new Size(490, 50);
            this.panelParkOverWrite.TabIndex = 20;
            // 
            // radio_ParkOverWrite_On
            // 
            this.radio_ParkOverWrite_On.AutoSize = true;
            this.radio_ParkOverWrite_On.Checked = true;
            this.radio_ParkOverWrite_On.Location = new Point(235, 12);
            this.radio_ParkOverWrite_On.Margin = new Padding(3, 4, 3, 4);
            this.radio_ParkOverWrite_On.Name = "radio_ParkOverWrite_On";
            this.radio_ParkOverWrite_On.Size = new Size(76, 25);
            this.radio_ParkOverWrite_On.TabIndex = 2;
            this.radio_ParkOverWrite_On.TabStop = true;
            this.radio_ParkOverWrite_On.Text = "Record";
            this.radio_ParkOverWrite_On.UseVisualStyleBackColor = true;
            // 
            // radio_ParkOverWrite_Off
            // 
            this.radio_ParkOverWrite_Off.AutoSize = true;
            this.radio_ParkOverWrite_Off.Location = new Point(25, 12);
            this.radio_ParkOverWrite_Off.Margin = new Padding(3, 4, 3, 4);
            this.radio_ParkOverWrite_Off.Name = "radio_ParkOverWrite_Off";
            this.radio_ParkOverWrite_Off.Size = new Size(113, 25);
            this.radio_ParkOverWrite_Off.TabIndex = 1;
            this.radio_ParkOverWrite_Off.Text = "Don't record";
            this.radio_ParkOverWrite_Off.UseVisualStyleBackColor = true;
            // 
            // picBox_ParkRecStart
            // 
            this.picBox_ParkRecStart.BackColor = Color.Transparent;
            this.picBox_ParkRecStart.BackgroundImage = Properties.Resources.helpMark;
            this.picBox_ParkRecStart.BackgroundImageLayout = ImageLayout.Zoom;
            this.picBox_ParkRecStart.Location = new Point(217, 83);
            this.picBox_ParkRecStart.Margin = new Padding(3, 4, 3, 4);
            this.picBox_ParkRecStart.Name = "picBox_ParkRecStart";
            this.picBox_ParkRecStart.Size = new Size(30, 18);
            this.picBox_ParkRecStart.SizeMode = PictureBoxSizeMode.Zoom;
            this.picBox_ParkRecStart.TabIndex = 63;
            this.picBox_ParkRecStart.TabStop = false;
            // 
            // picBox_ParkRecSense
            // 
            this.picBox_ParkRecSense.BackColor = Color.Transparent;
            this.picBox_ParkRecSense.BackgroundImage = (Image)resources.GetObject("picBox_ParkRecSense.BackgroundImage");
            this.picBox_ParkRecSense.BackgroundImageLayout = ImageLayout.Zoom;
            this.picBox_ParkRecSense.Location = new Point(116, 350);
            this.picBox_ParkRecSense.Margin = new Padding(3, 4, 3, 4);
            this.picBox_ParkRecSense.Name = "picBox_ParkRecSense";
            this.picBox_ParkRecSense.Size = new Size(30, 18);
            this.picBox_ParkRecSense.SizeMode = PictureBoxSizeMode.Zoom;
            this.picBox_ParkRecSense.TabIndex = 62;
            this.picBox_ParkRecSense.TabStop = false;
            // 
            // labelParkStart
            // 
            this.labelParkStart.AutoSize = true;
            this.labelParkStart.Font = new Font("メイリオ", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.labelParkStart.Location = new Point(35, 81);
            this.labelParkStart.Margin = new Padding(4, 0, 4, 0);
            this.labelParkStart.Name = "labelParkStart";
            this.labelParkStart.Size = new Size(181, 21);
            this.labelParkStart.TabIndex = 64;
            this.labelParkStart.Text = "Parking Rec Start timimg";
            // 
            // picBox_ParkRecTime
            // 
            this.picBox_ParkRecTime.BackColor = Color.Transparent;
            this.picBox_ParkRecTime.BackgroundImageLayout = ImageLayout.Zoom;
            this.picBox_ParkRecTime.Image = Properties.Resources.helpMark;
            this.picBox_ParkRecTime.Location = new Point(149, 14);
            this.picBox_ParkRecTime.Margin = new Padding(3, 4, 3, 4);
            this.picBox_ParkRecTime.Name = "picBox_ParkRecTime";
            this.picBox_ParkRecTime.Size = new Size(30, 18);
            this.picBox_ParkRecTime.SizeMode = PictureBoxSizeMode.Zoom;
            this.picBox_ParkRecTime.TabIndex = 67;
            this.picBox_ParkRecTime.TabStop = false;
            // 
            // panelParkStart
            // 
            this.panelParkStart.BorderStyle = BorderStyle.FixedSingle;
            this.panelParkStart.Controls.Add(this.radio_ParkRecStart_Off);
            this.panelParkStart.Controls.Add(this.radio_ParkRecStart_a3m);
            this.panelParkStart.Controls.Add(this.radio_ParkRecStart_a1m);
            this.panelParkStart.Controls.Add(this.radio_ParkRecStart_a30s);
            this.panelParkStart.Font = new Font("メイリオ", 10F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.panelParkStart.Location = new Point(17, 93);
            this.panelParkStart.Margin = new Padding(3, 4, 3, 4);
            this.panelParkStart.Name = "panelParkStart";
            this.panelParkStart.Size = new Size(490, 80);
            this.panelParkStart.TabIndex = 40;
            // 
            // radio_ParkRecStart_Off
            // 
            this.radio_ParkRecStart_Off.AutoSize = true;
            this.radio_ParkRecStart_Off.Location = new Point(25, 12);
            this.radio_ParkRecStart_Off.Margin = new Padding(3, 4, 3, 4);
            this.radio_ParkRecStart_Off.Name = "radio_ParkRecStart_Off";
            this.radio_ParkRecStart_Off.Size = new Size(55, 25);
            this.radio_ParkRecStart_Off.TabIndex = 1;
            this.radio_ParkRecStart_Off.Text = "OFF";
            this.radio_ParkRecStart_Off.UseVisualStyleBackColor = true;
            // 
            // radio_ParkRecStart_a3m
            // 
            this.radio_ParkRecStart_a3m.AutoSize = true;
            this.radio_ParkRecStart_a3m.Location = new Point(235, 42);
            this.radio_ParkRecStart_a3m.Margin = new Padding(3, 4, 3, 4);
            this.radio_ParkRecStart_a3m.Name = "radio_ParkRecStart_a3m";
            this.radio_ParkRecStart_a3m.Size = new Size(106, 25);
            this.radio_ParkRecStart_a3m.TabIndex = 4;
            this.radio_ParkRecStart_a3m.Text = "After 3 min";
            this.radio_ParkRecStart_a3m.UseVisualStyleBackColor = true;
            // 
            // radio_ParkRecStart_a1m
            // 
            this.radio_ParkRecStart_a1m.AutoSize = true;
            this.radio_ParkRecStart_a1m.Location = new Point(25, 42);
            this.radio_ParkRecStart_a1m.Margin = new Padding(3, 4, 3, 4);
            this.radio_ParkRecStart_a1m.Name = "radio_ParkRecStart_a1m";
            this.radio_ParkRecStart_a1m.Size = new Size(106, 25);
            this.radio_ParkRecStart_a1m.TabIndex = 3;
            this.radio_ParkRecStart_a1m.Text = "After 1 min";
            this.radio_ParkRecStart_a1m.UseVisualStyleBackColor = true;
            // 
            // radio_ParkRecStart_a30s
            // 
            this.radio_ParkRecStart_a30s.AutoSize = true;
            this.radio_ParkRecStart_a30s.Checked = true;
            this.radio_ParkRecStart_a30s.Location = new Point(235, 12);
            this.radio_ParkRecStart_a30s.Margin = new Padding(3, 4, 3, 4);
            this.radio_ParkRecStart_a30s.Name = "radio_ParkRecStart_a30s";
            this.radio_ParkRecStart_a30s.Size = new Size(111, 25);
            this.radio_ParkRecStart_a30s.TabIndex = 2;
            this.radio_ParkRecStart_a30s.TabStop = true;
            this.radio_ParkRecStart_a30s.Text = "After 30 sec";
            this.radio_ParkRecStart_a30s.UseVisualStyleBackColor = true;
            // 
            // labelParkRecTime
            // 
            this.labelParkRecTime.AutoSize = true;
            this.labelParkRecTime.Font = new Font("メイリオ", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.labelParkRecTime.Location = new Point(35, 12);
            this.labelParkRecTime.Margin = new Padding(4, 0, 4, 0);
            this.labelParkRecTime.Name = "labelParkRecTime";
            this.labelParkRecTime.Size = new Size(114, 21);
            this.labelParkRecTime.TabIndex = 68;
            this.labelParkRecTime.Text = "Recording time";
            // 
            // panelParkRecTime
            // 
            this.panelParkRecTime.BorderStyle = BorderStyle.FixedSingle;
            this.panelParkRecTime.Controls.Add(this.radioParkEventTime_Off);
            this.panelParkRecTime.Controls.Add(this.radioParkEventTime_15sec);
            this.panelParkRecTime.Controls.Add(this.radioParkEventTime_1min);
            this.panelParkRecTime.Controls.Add(this.radioParkEventTime_30sec);
            this.panelParkRecTime.Font = new Font("メイリオ", 10F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.panelParkRecTime.Location = new Point(17, 24);
            this.panelParkRecTime.Margin = new Padding(3, 4, 3, 4);
            this.panelParkRecTime.Name = "panelParkRecTime";
            this.panelParkRecTime.Size = new Size(490, 50);
            this.panelParkRecTime.TabIndex = 10;
            // 
            // radioParkEventTime_Off
            // 
            this.radioParkEventTime_Off.AutoSize = true;
            this.radioParkEventTime_Off.Location = new Point(25, 12);
            this.radioParkEventTime_Off.Margin = new Padding(3, 4, 3, 4);
            this.radioParkEventTime_Off.Name = "radioParkEventTime_Off";
            this.radioParkEventTime_Off.Size = new Size(55, 25);
            this.radioParkEventTime_Off.TabIndex = 1;
            this.radioParkEventTime_Off.Text = "OFF";
            this.radioParkEventTime_Off.UseVisualStyleBackColor = true;
            // 
            // radioParkEventTime_15sec
            // 
            this.radioParkEventTime_15sec.AutoSize = true;
            this.radioParkEventTime_15sec.Location = new Point(130, 12);
            this.radioParkEventTime_15sec.Margin = new Padding(3, 4, 3, 4);
            this.radioParkEventTime_15sec.Name = "radioParkEventTime_15sec";
            this.radioParkEventTime_15sec.Size = new Size(73, 25);
            this.radioParkEventTime_15sec.TabIndex = 2;
            this.radioParkEventTime_15sec.Text = "15 sec";
            this.radioParkEventTime_15sec.UseVisualStyleBackColor = true;
            // 
            // radioParkEventTime_1min
            // 
            this.radioParkEventTime_1min.AutoSize = true;
            this.radioParkEventTime_1min.Location = new Point(340, 12);
            this.radioParkEventTime_1min.Margin = new Padding(3, 4, 3, 4);
            this.radioParkEventTime_1min.Name = "radioParkEventTime_1min";
            this.radioParkEventTime_1min.Size = new Size(68, 25);
            this.radioParkEventTime_1min.TabIndex = 4;
            this.radioParkEventTime_1min.Text = "1 min";
            this.radioParkEventTime_1min.UseVisualStyleBackColor = true;
            // 
            // radioParkEventTime_30sec
            // 
            this.radioParkEventTime_30sec.AutoSize = true;
            this.radioParkEventTime_30sec.Checked = true;
            this.radioParkEventTime_30sec.Location = new Point(235, 12);
            this.radioParkEventTime_30sec.Margin = new Padding(3, 4, 3, 4);
            this.radioParkEventTime_30sec.Name = "radioParkEventTime_30sec";
            this.radioParkEventTime_30sec.Size = new Size(73, 25);
            this.radioParkEventTime_30sec.TabIndex = 3;
            this.radioParkEventTime_30sec.TabStop = true;
            this.radioParkEventTime_30sec.Text = "30 sec";
            this.radioParkEventTime_30sec.UseVisualStyleBackColor = true;
            // 
            // labelParkSense
            // 
            this.labelParkSense.AutoSize = true;
            this.labelParkSense.Font = new Font("メイリオ", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.labelParkSense.Location = new Point(35, 348);
            this.labelParkSense.Margin = new Padding(4, 0, 4, 0);
            this.labelParkSense.Name = "labelParkSense";
            this.labelParkSense.Size = new Size(81, 21);
            this.labelParkSense.TabIndex = 61;
            this.labelParkSense.Text = "Sensibility";
            // 
            // panelParkSense
            // 
            this.panelParkSense.BorderStyle = BorderStyle.FixedSingle;
            this.panelParkSense.Controls.Add(this.label_ParkRecSenseValue);
            this.panelParkSense.Controls.Add(this.trackBar_ParkRecSense);
            this.panelParkSense.Controls.Add(this.label_ParkEventSens_High);
            this.panelParkSense.Controls.Add(this.label_ParkEventSens_Low);
            this.panelParkSense.Font = new Font("メイリオ", 10F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.panelParkSense.Location = new Point(17, 360);
            this.panelParkSense.Margin = new Padding(3, 4, 3, 4);
            this.panelParkSense.Name = "panelParkSense";
            this.panelParkSense.Size = new Size(490, 70);
            this.panelParkSense.TabIndex = 30;
            // 
            // label_ParkRecSenseValue
            // 
            this.label_ParkRecSenseValue.Location = new Point(214, 43);
            this.label_ParkRecSenseValue.Name = "label_ParkRecSenseValue";
            this.label_ParkRecSenseValue.Size = new Size(58, 24);
            this.label_ParkRecSenseValue.TabIndex = 94;
            this.label_ParkRecSenseValue.Text = "3";
            this.label_ParkRecSenseValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // trackBar_ParkRecSense
            // 
            this.trackBar_ParkRecSense.BarColorSelected = Color.FromArgb(0, 96, 160);
            this.trackBar_ParkRecSense.BarColorUnselected = Color.DimGray;
            this.trackBar_ParkRecSense.KeyInput = true;
            this.trackBar_ParkRecSense.Location = new Point(61, 17);
            this.trackBar_ParkRecSense.Margin = new Padding(3, 4, 3, 4);
            this.trackBar_ParkRecSense.Maximum = 4;
            this.trackBar_ParkRecSense.Name = "trackBar_ParkRecSense";
            this.trackBar_ParkRecSense.Size = new Size(362, 29);
            this.trackBar_ParkRecSense.TabIndex = 93;
            this.trackBar_ParkRecSense.TabStop = false;
            this.trackBar_ParkRecSense.Thick = 5;
            this.trackBar_ParkRecSense.ThickSelected = 0;
            this.trackBar_ParkRecSense.Thumb = Properties.Resources.thumb;
            this.trackBar_ParkRecSense.ThumbSize = new Size(19, 19);
            this.trackBar_ParkRecSense.Value = 2;
            this.trackBar_ParkRecSense.ValueChanged += new EventHandler(this.TrackBar_ParkRecSense_ValueChanged);
            // 
            // label_ParkEventSens_High
            // 
            this.label_ParkEventSens_High.Location = new Point(425, 18);
            this.label_ParkEventSens_High.Name = "label_ParkEventSens_High";
            this.label_ParkEventSens_High.Size = new Size(50, 26);
            this.label_ParkEventSens_High.TabIndex = 4;
            this.label_ParkEventSens_High.Text = "High";
            this.label_ParkEventSens_High.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_ParkEventSens_Low
            // 
            this.label_ParkEventSens_Low.Location = new Point(15, 18);
            this.label_ParkEventSens_Low.Name = "label_ParkEventSens_Low";
            this.label_ParkEventSens_Low.Size = new Size(50, 26);
            this.label_ParkEventSens_Low.TabIndex = 2;
            this.label_ParkEventSens_Low.Text = "Low";
            this.label_ParkEventSens_Low.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tabPageVideo
            // 
            this.tabPageVideo.BackColor = Color.FromArgb(48, 48, 48);
            this.tabPageVideo.Controls.Add(this.labelOverWriteEvent);
            this.tabPageVideo.Controls.Add(this.picBox_EventRecOverWrite);
            this.tabPageVideo.Controls.Add(this.panelOverWriteEvent);
            this.tabPageVideo.Controls.Add(this.labelOverWriteManual);
            this.tabPageVideo.Controls.Add(this.picBox_ManualRecOverWrite);
            this.tabPageVideo.Controls.Add(this.panelOverWriteManual);
            this.tabPageVideo.Controls.Add(this.labelAudioRec);
            this.tabPageVideo.Controls.Add(this.picBox_RecordAudio);
            this.tabPageVideo.Controls.Add(this.panelAudioRec);
            this.tabPageVideo.Controls.Add(this.labelVideoQuality);
            this.tabPageVideo.Controls.Add(this.picBox_VideoQuality);
            this.tabPageVideo.Controls.Add(this.panelVideoQuality);
            this.tabPageVideo.Controls.Add(this.labelEventSense);
            this.tabPageVideo.Controls.Add(this.picBox_EventRecSens);
            this.tabPageVideo.Controls.Add(this.panelEventSense);
            this.tabPageVideo.Font = new Font("メイリオ", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.tabPageVideo.ForeColor = Color.White;
            this.tabPageVideo.Location = new Point(4, 34);
            this.tabPageVideo.Margin = new Padding(3, 4, 3, 4);
            this.tabPageVideo.Name = "tabPageVideo";
            this.tabPageVideo.Padding = new Padding(3, 4, 3, 4);
            this.tabPageVideo.Size = new Size(527, 483);
            this.tabPageVideo.TabIndex = 0;
            this.tabPageVideo.Text = "VIDEO";
            // 
            // labelOverWriteEvent
            // 
            this.labelOverWriteEvent.AutoSize = true;
            this.labelOverWriteEvent.Font = new Font("メイリオ", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.labelOverWriteEvent.Location = new Point(35, 249);
            this.labelOverWriteEvent.Margin = new Padding(4, 0, 4, 0);
            this.labelOverWriteEvent.Name = "labelOverWriteEvent";
            this.labelOverWriteEvent.Size = new Size(122, 21);
            this.labelOverWriteEvent.TabIndex = 40;
            this.labelOverWriteEvent.Text = "Overwrite Event";
            // 
            // picBox_EventRecOverWrite
            // 
            this.picBox_EventRecOverWrite.BackColor = Color.Transparent;
            this.picBox_EventRecOverWrite.BackgroundImage = (Image)resources.GetObject("picBox_EventRecOverWrite.BackgroundImage");
            this.picBox_EventRecOverWrite.BackgroundImageLayout = ImageLayout.Zoom;
            this.picBox_EventRecOverWrite.Location = new Point(158, 251);
            this.picBox_EventRecOverWrite.Margin = new Padding(3, 4, 3, 4);
            this.picBox_EventRecOverWrite.Name = "picBox_EventRecOverWrite";
            this.picBox_EventRecOverWrite.Size = new Size(30, 18);
            this.picBox_EventRecOverWrite.SizeMode = PictureBoxSizeMode.Zoom;
            this.picBox_EventRecOverWrite.TabIndex = 41;
            this.picBox_EventRecOverWrite.TabStop = false;
            // 
            // panelOverWriteEvent
            // 
            this.panelOverWriteEvent.BorderStyle = BorderStyle.FixedSingle;
            this.panelOverWriteEvent.Controls.Add(this.radio_EventRecOverWrite_On);
            this.panelOverWriteEvent.Controls.Add(this.radio_EventRecOverWrite_Off);
            this.panelOverWriteEvent.Font = new Font("メイリオ", 10F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.panelOverWriteEvent.Location = new Point(17, 261);
            this.panelOverWriteEvent.Margin = new Padding(3, 4, 3, 4);
            this.panelOverWriteEvent.Name = "panelOverWriteEvent";
            this.panelOverWriteEvent.Size = new Size(490, 50);
            this.panelOverWriteEvent.TabIndex = 30;
            // 
            // radio_EventRecOverWrite_On
            // 
            this.radio_EventRecOverWrite_On.AutoSize = true;
            this.radio_EventRecOverWrite_On.Checked = true;
            this.radio_EventRecOverWrite_On.Location = new Point(250, 12);
            this.radio_EventRecOverWrite_On.Margin = new Padding(3, 4, 3, 4);
            this.radio_EventRecOverWrite_On.Name = "radio_EventRecOverWrite_On";
            this.radio_EventRecOverWrite_On.Size = new Size(76, 25);
            this.radio_EventRecOverWrite_On.TabIndex = 2;
            this.radio_EventRecOverWrite_On.TabStop = true;
            this.radio_EventRecOverWrite_On.Text = "Record";
            this.radio_EventRecOverWrite_On.UseVisualStyleBackColor = true;
            // 
            // radio_EventRecOverWrite_Off
            // 
            this.radio_EventRecOverWrite_Off.AutoSize = true;
            this.radio_EventRecOverWrite_Off.Location = new Point(25, 12);
            this.radio_EventRecOverWrite_Off.Margin = new Padding(3, 4, 3, 4);
            this.radio_EventRecOverWrite_Off.Name = "radio_EventRecOverWrite_Off";
            this.radio_EventRecOverWrite_Off.Size = new Size(113, 25);
            this.radio_EventRecOverWrite_Off.TabIndex = 1;
            this.radio_EventRecOverWrite_Off.Text = "Don't record";
            this.radio_EventRecOverWrite_Off.UseVisualStyleBackColor = true;
            // 
            // labelOverWriteManual
            // 
            this.labelOverWriteManual.AutoSize = true;
            this.labelOverWriteManual.Font = new Font("メイリオ", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.labelOverWriteManual.Location = new Point(35, 180);
            this.labelOverWriteManual.Margin = new Padding(4, 0, 4, 0);
            this.labelOverWriteManual.Name = "labelOverWriteManual";
            this.labelOverWriteManual.Size = new Size(133, 21);
            this.labelOverWriteManual.TabIndex = 37;
            this.labelOverWriteManual.Text = "Overwrite Manual";
            // 
            // picBox_ManualRecOverWrite
            // 
            this.picBox_ManualRecOverWrite.BackColor = Color.Transparent;
            this.picBox_ManualRecOverWrite.BackgroundImage = (Image)resources.GetObject("picBox_ManualRecOverWrite.BackgroundImage");
            this.picBox_ManualRecOverWrite.BackgroundImageLayout = ImageLayout.Zoom;
            this.picBox_ManualRecOverWrite.Location = new Point(169, 183);
            this.picBox_ManualRecOverWrite.Margin = new Padding(3, 4, 3, 4);
            this.picBox_ManualRecOverWrite.Name = "picBox_ManualRecOverWrite";
            this.picBox_ManualRecOverWrite.Size = new Size(30, 18);
            this.picBox_ManualRecOverWrite.SizeMode = PictureBoxSizeMode.Zoom;
            this.picBox_ManualRecOverWrite.TabIndex = 38;
            this.picBox_ManualRecOverWrite.TabStop = false;
            // 
            // panelOverWriteManual
            // 
            this.panelOverWriteManual.BorderStyle = BorderStyle.FixedSingle;
            this.panelOverWriteManual.Controls.Add(this.radio_ManualRecOverWrite_On);
            this.panelOverWriteManual.Controls.Add(this.radio_ManualRecOverWrite_Off);
            this.panelOverWriteManual.Font = new Font("メイリオ", 10F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.panelOverWriteManual.Location = new Point(17, 192);
            this.panelOverWriteManual.Margin = new Padding(3, 4, 3, 4);
            this.panelOverWriteManual.Name = "panelOverWriteManual";
            this.panelOverWriteManual.Size = new Size(490, 50);
            this.panelOverWriteManual.TabIndex = 20;
            // 
            // radio_ManualRecOverWrite_On
            // 
            this.radio_ManualRecOverWrite_On.AutoSize = true;
            this.radio_ManualRecOverWrite_On.Checked = true;
            this.radio_ManualRecOverWrite_On.Location = new Point(250, 12);
            this.radio_ManualRecOverWrite_On.Margin = new Padding(3, 4, 3, 4);
            this.radio_ManualRecOverWrite_On.Name = "radio_ManualRecOverWrite_On";
            this.radio_ManualRecOverWrite_On.Size = new Size(76, 25);
            this.radio_ManualRecOverWrite_On.TabIndex = 2;
            this.radio_ManualRecOverWrite_On.TabStop = true;
            this.radio_ManualRecOverWrite_On.Text = "Record";
            this.radio_ManualRecOverWrite_On.UseVisualStyleBackColor = true;
            // 
            // radio_ManualRecOverWrite_Off
            // 
            this.radio_ManualRecOverWrite_Off.AutoSize = true;
            this.radio_ManualRecOverWrite_Off.Location = new Point(25, 12);
            this.radio_ManualRecOverWrite_Off.Margin = new Padding(3, 4, 3, 4);
            this.radio_ManualRecOverWrite_Off.Name = "radio_ManualRecOverWrite_Off";
            this.radio_ManualRecOverWrite_Off.Size = new Size(113, 25);
            this.radio_ManualRecOverWrite_Off.TabIndex = 1;
            this.radio_ManualRecOverWrite_Off.Text = "Don't record";
            this.radio_ManualRecOverWrite_Off.UseVisualStyleBackColor = true;
            // 
            // labelAudioRec
            // 
            this.labelAudioRec.AutoSize = true;
            this.labelAudioRec.Font = new Font("メイリオ", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.labelAudioRec.Location = new Point(35, 111);
            this.labelAudioRec.Margin = new Padding(4, 0, 4, 0);
            this.labelAudioRec.Name = "labelAudioRec";
            this.labelAudioRec.Size = new Size(119, 21);
            this.labelAudioRec.TabIndex = 34;
            this.labelAudioRec.Text = "Audio recording";
            // 
            // picBox_RecordAudio
            // 
            this.picBox_RecordAudio.BackColor = Color.Transparent;
            this.picBox_RecordAudio.BackgroundImage = (Image)resources.GetObject("picBox_RecordAudio.BackgroundImage");
            this.picBox_RecordAudio.BackgroundImageLayout = ImageLayout.Zoom;
            this.picBox_RecordAudio.Location = new Point(155, 113);
            this.picBox_RecordAudio.Margin = new Padding(3, 4, 3, 4);
            this.picBox_RecordAudio.Name = "picBox_RecordAudio";
            this.picBox_RecordAudio.Size = new Size(30, 18);
            this.picBox_RecordAudio.SizeMode = PictureBoxSizeMode.Zoom;
            this.picBox_RecordAudio.TabIndex = 35;
            this.picBox_RecordAudio.TabStop = false;
            // 
            // panelAudioRec
            // 
            this.panelAudioRec.BorderStyle = BorderStyle.FixedSingle;
            this.panelAudioRec.Controls.Add(this.radioAudioRec_On);
            this.panelAudioRec.Controls.Add(this.radioAudioRec_Off);
            this.panelAudioRec.Font = new Font("メイリオ", 10F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.panelAudioRec.Location = new Point(17, 123);
            this.panelAudioRec.Margin = new Padding(3, 4, 3, 4);
            this.panelAudioRec.Name = "panelAudioRec";
            this.panelAudioRec.Size = new Size(490, 50);
            this.panelAudioRec.TabIndex = 10;
            // 
            // radioAudioRec_Off
            // 
            this.radioAudioRec_Off.AutoSize = true;
            this.radioAudioRec_Off.Location = new Point(25, 12);
            this.radioAudioRec_Off.Margin = new Padding(3, 4, 3, 4);
            this.radioAudioRec_Off.Name = "radioAudioRec_Off";
            this.radioAudioRec_Off.Size = new Size(113, 25);
            this.radioAudioRec_Off.TabIndex = 1;
            this.radioAudioRec_Off.Text = "Don't record";
            this.radioAudioRec_Off.UseVisualStyleBackColor = true;
            // 
            // labelVideoQuality
            // 
            this.labelVideoQuality.AutoSize = true;
            this.labelVideoQuality.Font = new Font("メイリオ", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.labelVideoQuality.Location = new Point(35, 12);
            this.labelVideoQuality.Margin = new Padding(4, 0, 4, 0);
            this.labelVideoQuality.Name = "labelVideoQuality";
            this.labelVideoQuality.Size = new Size(101, 21);
            this.labelVideoQuality.TabIndex = 31;
            this.labelVideoQuality.Text = "Video quality";
            // 
            // picBox_VideoQuality
            // 
            this.picBox_VideoQuality.BackColor = Color.Transparent;
            this.picBox_VideoQuality.BackgroundImage = (Image)resources.GetObject("picBox_VideoQuality.BackgroundImage");
            this.picBox_VideoQuality.BackgroundImageLayout = ImageLayout.Zoom;
            this.picBox_VideoQuality.Location = new Point(138, 14);
            this.picBox_VideoQuality.Margin = new Padding(3, 4, 3, 4);
            this.picBox_VideoQuality.Name = "picBox_VideoQuality";
            this.picBox_VideoQuality.Size = new Size(30, 18);
            this.picBox_VideoQuality.SizeMode = PictureBoxSizeMode.Zoom;
            this.picBox_VideoQuality.TabIndex = 32;
            this.picBox_VideoQuality.TabStop = false;
            // 
            // panelVideoQuality
            // 
            this.panelVideoQuality.BorderStyle = BorderStyle.FixedSingle;
            this.panelVideoQuality.Controls.Add(this.radioVideoQuality_High);
            this.panelVideoQuality.Controls.Add(this.radioVideoQuality_VeryHigh);
            this.panelVideoQuality.Controls.Add(this.radioVideoQuality_Long);
            this.panelVideoQuality.Controls.Add(this.radioVideoQuality_Normal);
            this.panelVideoQuality.Font = new Font("メイリオ", 10F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.panelVideoQuality.Location = new Point(17, 24);
            this.panelVideoQuality.Margin = new Padding(3, 4, 3, 4);
            this.panelVideoQuality.Name = "panelVideoQuality";
            this.panelVideoQuality.Size = new Size(490, 80);
            this.panelVideoQuality.TabIndex = 40;
            // 
            // radioVideoQuality_High
            // 
            this.radioVideoQuality_High.AutoSize = true;
            this.radioVideoQuality_High.Location = new Point(250, 12);
            this.radioVideoQuality_High.Margin = new Padding(3, 4, 3, 4);
            this.radioVideoQuality_High.Name = "radioVideoQuality_High";
            this.radioVideoQuality_High.Size = new Size(156, 25);
            this.radioVideoQuality_High.TabIndex = 45;
            this.radioVideoQuality_High.Text = "High (1920x1080)";
            this.radioVideoQuality_High.UseVisualStyleBackColor = true;
            // 
            // radioVideoQuality_VeryHigh
            // 
            this.radioVideoQuality_VeryHigh.AutoSize = true;
            this.radioVideoQuality_VeryHigh.Location = new Point(25, 12);
            this.radioVideoQuality_VeryHigh.Margin = new Padding(3, 4, 3, 4);
            this.radioVideoQuality_VeryHigh.Name = "radioVideoQuality_VeryHigh";
            this.radioVideoQuality_VeryHigh.Size = new Size(192, 25);
            this.radioVideoQuality_VeryHigh.TabIndex = 41;
            this.radioVideoQuality_VeryHigh.Text = "Very High (1920x1080)";
            this.radioVideoQuality_VeryHigh.UseVisualStyleBackColor = true;
            // 
            // radioVideoQuality_Long
            // 
            this.radioVideoQuality_Long.AutoSize = true;
            this.radioVideoQuality_Long.Location = new Point(250, 42);
            this.radioVideoQuality_Long.Margin = new Padding(3, 4, 3, 4);
            this.radioVideoQuality_Long.Name = "radioVideoQuality_Long";
            this.radioVideoQuality_Long.Size = new Size(144, 25);
            this.radioVideoQuality_Long.TabIndex = 44;
            this.radioVideoQuality_Long.Text = "Low (1280x720)";
            this.radioVideoQuality_Long.UseVisualStyleBackColor = true;
            // 
            // radioVideoQuality_Normal
            // 
            this.radioVideoQuality_Normal.AutoSize = true;
            this.radioVideoQuality_Normal.Checked = true;
            this.radioVideoQuality_Normal.Location = new Point(25, 42);
            this.radioVideoQuality_Normal.Margin = new Padding(3, 4, 3, 4);
            this.radioVideoQuality_Normal.Name = "radioVideoQuality_Normal";
            this.radioVideoQuality_Normal.Size = new Size(174, 25);
            this.radioVideoQuality_Normal.TabIndex = 43;
            this.radioVideoQuality_Normal.TabStop = true;
            this.radioVideoQuality_Normal.Text = "Normal (1920x1080)";
            this.radioVideoQuality_Normal.UseVisualStyleBackColor = true;
            // 
            // labelEventSense
            // 
            this.labelEventSense.AutoSize = true;
            this.labelEventSense.Font = new Font("メイリオ", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.labelEventSense.Location = new Point(35, 318);
            this.labelEventSense.Margin = new Padding(4, 0, 4, 0);
            this.labelEventSense.Name = "labelEventSense";
            this.labelEventSense.Size = new Size(128, 21);
            this.labelEventSense.TabIndex = 17;
            this.labelEventSense.Text = "Sensibility settng";
            // 
            // picBox_EventRecSens
            // 
            this.picBox_EventRecSens.BackColor = Color.Transparent;
            this.picBox_EventRecSens.BackgroundImage = (Image)resources.GetObject("picBox_EventRecSens.BackgroundImage");
            this.picBox_EventRecSens.BackgroundImageLayout = ImageLayout.Zoom;
            this.picBox_EventRecSens.Location = new Point(163, 320);
            this.picBox_EventRecSens.Margin = new Padding(3, 4, 3, 4);
            this.picBox_EventRecSens.Name = "picBox_EventRecSens";
            this.picBox_EventRecSens.Size = new Size(30, 18);
            this.picBox_EventRecSens.SizeMode = PictureBoxSizeMode.Zoom;
            this.picBox_EventRecSens.TabIndex = 20;
            this.picBox_EventRecSens.TabStop = false;
            // 
            // panelEventSense
            // 
            this.panelEventSense.BorderStyle = BorderStyle.FixedSingle;
            this.panelEventSense.Controls.Add(this.label_EventRecSenseValue);
            this.panelEventSense.Controls.Add(this.trackBar_EventRecSense);
            this.panelEventSense.Controls.Add(this.label_EventRecSens_Low);
            this.panelEventSense.Controls.Add(this.label_EventRecSens_High);
            this.panelEventSense.Font = new Font("メイリオ", 10F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.panelEventSense.Location = new Point(17, 330);
            this.panelEventSense.Margin = new Padding(3, 4, 3, 4);
            this.panelEventSense.Name = "panelEventSense";
            this.panelEventSense.Size = new Size(490, 70);
            this.panelEventSense.TabIndex = 50;
            // 
            // label_EventRecSenseValue
            // 
            this.label_EventRecSenseValue.Location = new Point(214, 43);
            this.label_EventRecSenseValue.Name = "label_EventRecSenseValue";
            this.label_EventRecSenseValue.Size = new Size(58, 25);
            this.label_EventRecSenseValue.TabIndex = 95;
            this.label_EventRecSenseValue.Text = "3";
            this.label_EventRecSenseValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // trackBar_EventRecSense
            // 
            this.trackBar_EventRecSense.BarColorSelected = Color.FromArgb(0, 96, 160);
            this.trackBar_EventRecSense.BarColorUnselected = Color.DimGray;
            this.trackBar_EventRecSense.KeyInput = true;
            this.trackBar_EventRecSense.Location = new Point(61, 17);
            this.trackBar_EventRecSense.Margin = new Padding(3, 4, 3, 4);
            this.trackBar_EventRecSense.Maximum = 4;
            this.trackBar_EventRecSense.Name = "trackBar_EventRecSense";
            this.trackBar_EventRecSense.Size = new Size(362, 29);
            this.trackBar_EventRecSense.TabIndex = 93;
            this.trackBar_EventRecSense.TabStop = false;
            this.trackBar_EventRecSense.Thick = 5;
            this.trackBar_EventRecSense.ThickSelected = 0;
            this.trackBar_EventRecSense.Thumb = Properties.Resources.thumb;
            this.trackBar_EventRecSense.ThumbSize = new Size(19, 19);
            this.trackBar_EventRecSense.Value = 2;
            this.trackBar_EventRecSense.ValueChanged += new EventHandler(this.TrackBar_EventRecSense_ValueChanged);
            // 
            // label_EventRecSens_Low
            // 
            this.label_EventRecSens_Low.Location = new Point(15, 18);
            this.label_EventRecSens_Low.Name = "label_EventRecSens_Low";
            this.label_EventRecSens_Low.Size = new Size(50, 26);
            this.label_EventRecSens_Low.TabIndex = 2;
            this.label_EventRecSens_Low.Text = "Low";
            this.label_EventRecSens_Low.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label_EventRecSens_High
            // 
            this.label_EventRecSens_High.Location = new Point(425, 18);
            this.label_EventRecSens_High.Name = "label_EventRecSens_High";
            this.label_EventRecSens_High.Size = new Size(50, 26);
            this.label_EventRecSens_High.TabIndex = 4;
            this.label_EventRecSens_High.Text = "High";
            this.label_EventRecSens_High.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tabPageSystem
            // 
            this.tabPageSystem.BackColor = Color.FromArgb(48, 48, 48);
            this.tabPageSystem.Controls.Add(this.picBox_Timezone);
            this.tabPageSystem.Controls.Add(this.labelTimezone);
            this.tabPageSystem.Controls.Add(this.panelTimezone);
            this.tabPageSystem.Controls.Add(this.picBox_PlayVolume);
            this.tabPageSystem.Controls.Add(this.labelPlayVolume);
            this.tabPageSystem.Controls.Add(this.panelPlayVolume);
            this.tabPageSystem.Controls.Add(this.picBox_GuideVolume);
            this.tabPageSystem.Controls.Add(this.labelGuideVolume);
            this.tabPageSystem.Controls.Add(this.panelGuideVolume);
            this.tabPageSystem.Font = new Font("メイリオ", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.tabPageSystem.Location = new Point(4, 34);
            this.tabPageSystem.Margin = new Padding(3, 4, 3, 4);
            this.tabPageSystem.Name = "tabPageSystem";
            this.tabPageSystem.Size = new Size(527, 483);
            this.tabPageSystem.TabIndex = 2;
            this.tabPageSystem.Text = "SYSTEM";
            // 
            // picBox_Timezone
            // 
            this.picBox_Timezone.BackColor = Color.Transparent;
            this.picBox_Timezone.BackgroundImage = (Image)resources.GetObject("picBox_Timezone.BackgroundImage");
            this.picBox_Timezone.BackgroundImageLayout = ImageLayout.Zoom;
            this.picBox_Timezone.Location = new Point(116, 103);
            this.picBox_Timezone.Margin = new Padding(3, 4, 3, 4);
            this.picBox_Timezone.Name = "picBox_Timezone";
            this.picBox_Timezone.Size = new Size(30, 18);
            this.picBox_Timezone.SizeMode = PictureBoxSizeMode.Zoom;
            this.picBox_Timezone.TabIndex = 35;
            this.picBox_Timezone.TabStop = false;
            // 
            // labelTimezone
            // 
            this.labelTimezone.AutoSize = true;
            this.labelTimezone.Font = new Font("メイリオ", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.labelTimezone.Location = new Point(36, 101);
            this.labelTimezone.Margin = new Padding(4, 0, 4, 0);
            this.labelTimezone.Name = "labelTimezone";
            this.labelTimezone.Size = new Size(76, 21);
            this.labelTimezone.TabIndex = 34;
            this.labelTimezone.Text = "Timezone";
            // 
            // panelTimezone
            // 
            this.panelTimezone.BorderStyle = BorderStyle.FixedSingle;
            this.panelTimezone.Controls.Add(this.labelTimeZone_Info);
            this.panelTimezone.Controls.Add(this.comboTimeZone);
            this.panelTimezone.Font = new Font("メイリオ", 10F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.panelTimezone.Location = new Point(17, 113);
            this.panelTimezone.Margin = new Padding(3, 4, 3, 4);
            this.panelTimezone.Name = "panelTimezone";
            this.panelTimezone.Size = new Size(490, 129);
            this.panelTimezone.TabIndex = 33;
            // 
            // labelTimeZone_Info
            // 
            this.labelTimeZone_Info.Location = new Point(15, 55);
            this.labelTimeZone_Info.Name = "labelTimeZone_Info";
            this.labelTimeZone_Info.Size = new Size(457, 73);
            this.labelTimeZone_Info.TabIndex = 36;
            this.labelTimeZone_Info.Text = "When changed time zone setting,  back up necessary files in pc \r\nand format SD card before use in your device.";
            // 
            // comboTimeZone
            // 
            this.comboTimeZone.BackColor = Color.FromArgb(32, 32, 32);
            this.comboTimeZone.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboTimeZone.FlatStyle = FlatStyle.Flat;
            this.comboTimeZone.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.comboTimeZone.ForeColor = Color.White;
            this.comboTimeZone.FormattingEnabled = true;
            this.comboTimeZone.Location = new Point(25, 20);
            this.comboTimeZone.Name = "comboTimeZone";
            this.comboTimeZone.Size = new Size(116, 24);
            this.comboTimeZone.TabIndex = 35;
            // 
            // picBox_PlayVolume
            // 
            this.picBox_PlayVolume.BackColor = Color.Transparent;
            this.picBox_PlayVolume.BackgroundImage = (Image)resources.GetObject("picBox_PlayVolume.BackgroundImage");
            this.picBox_PlayVolume.BackgroundImageLayout = ImageLayout.Zoom;
            this.picBox_PlayVolume.Location = new Point(119, 251);
            this.picBox_PlayVolume.Margin = new Padding(3, 4, 3, 4);
            this.picBox_PlayVolume.Name = "picBox_PlayVolume";
            this.picBox_PlayVolume.Size = new Size(30, 18);
            this.picBox_PlayVolume.SizeMode = PictureBoxSizeMode.Zoom;
            this.picBox_PlayVolume.TabIndex = 32;
            this.picBox_PlayVolume.TabStop = false;
            // 
            // labelPlayVolume
            // 
            this.labelPlayVolume.AutoSize = true;
            this.labelPlayVolume.Font = new Font("メイリオ", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.labelPlayVolume.Location = new Point(35, 249);
            this.labelPlayVolume.Margin = new Padding(4, 0, 4, 0);
            this.labelPlayVolume.Name = "labelPlayVolume";
            this.labelPlayVolume.Size = new Size(83, 21);
            this.labelPlayVolume.TabIndex = 31;
            this.labelPlayVolume.Text = "PB Volume";
            // 
            // panelPlayVolume
            // 
            this.panelPlayVolume.BorderStyle = BorderStyle.FixedSingle;
            this.panelPlayVolume.Controls.Add(this.trackBar_PlayVolume);
            this.panelPlayVolume.Controls.Add(this.panel2);
            this.panelPlayVolume.Font = new Font("メイリオ", 10F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.panelPlayVolume.Location = new Point(17, 261);
            this.panelPlayVolume.Margin = new Padding(3, 4, 3, 4);
            this.panelPlayVolume.Name = "panelPlayVolume";
            this.panelPlayVolume.Size = new Size(490, 70);
            this.panelPlayVolume.TabIndex = 30;
            // 
            // trackBar_PlayVolume
            // 
            this.trackBar_PlayVolume.BarColorSelected = Color.FromArgb(0, 96, 160);
            this.trackBar_PlayVolume.BarColorUnselected = Color.DimGray;
            this.trackBar_PlayVolume.KeyInput = true;
            this.trackBar_PlayVolume.Location = new Point(83, 22);
            this.trackBar_PlayVolume.Margin = new Padding(3, 4, 3, 4);
            this.trackBar_PlayVolume.Maximum = 5;
            this.trackBar_PlayVolume.Name = "trackBar_PlayVolume";
            this.trackBar_PlayVolume.Size = new Size(362, 30);
            this.trackBar_PlayVolume.TabIndex = 27;
            this.trackBar_PlayVolume.TabStop = false;
            this.trackBar_PlayVolume.Thick = 5;
            this.trackBar_PlayVolume.ThickSelected = 0;
            this.trackBar_PlayVolume.Thumb = Properties.Resources.thumb;
            this.trackBar_PlayVolume.ThumbSize = new Size(19, 19);
            this.trackBar_PlayVolume.Value = 3;
            this.trackBar_PlayVolume.ValueChanged += new EventHandler(this.TrackBarBuzzer_ValueChanged);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label_PlaybackVolume);
            this.panel2.Location = new Point(19, 8);
            this.panel2.Margin = new Padding(3, 4, 3, 4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(446, 54);
            this.panel2.TabIndex = 12;
            // 
            // label_PlaybackVolume
            // 
            this.label_PlaybackVolume.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.label_PlaybackVolume.Location = new Point(4, 11);
            this.label_PlaybackVolume.Name = "label_PlaybackVolume";
            this.label_PlaybackVolume.Size = new Size(58, 33);
            this.label_PlaybackVolume.TabIndex = 92;
            this.label_PlaybackVolume.Text = "3";
            this.label_PlaybackVolume.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // picBox_GuideVolume
            // 
            this.picBox_GuideVolume.BackColor = Color.Transparent;
            this.picBox_GuideVolume.BackgroundImage = (Image)resources.GetObject("picBox_GuideVolume.BackgroundImage");
            this.picBox_GuideVolume.BackgroundImageLayout = ImageLayout.Zoom;
            this.picBox_GuideVolume.Location = new Point(149, 14);
            this.picBox_GuideVolume.Margin = new Padding(3, 4, 3, 4);
            this.picBox_GuideVolume.Name = "picBox_GuideVolume";
            this.picBox_GuideVolume.Size = new Size(30, 18);
            this.picBox_GuideVolume.SizeMode = PictureBoxSizeMode.Zoom;
            this.picBox_GuideVolume.TabIndex = 26;
            this.picBox_GuideVolume.TabStop = false;
            // 
            // labelGuideVolume
            // 
            this.labelGuideVolume.AutoSize = true;
            this.labelGuideVolume.Font = new Font("メイリオ", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.labelGuideVolume.Location = new Point(36, 12);
            this.labelGuideVolume.Margin = new Padding(4, 0, 4, 0);
            this.labelGuideVolume.Name = "labelGuideVolume";
            this.labelGuideVolume.Size = new Size(113, 21);
            this.labelGuideVolume.TabIndex = 22;
            this.labelGuideVolume.Text = "Voice guidance";
            // 
            // panelGuideVolume
            // 
            this.panelGuideVolume.BorderStyle = BorderStyle.FixedSingle;
            this.panelGuideVolume.Controls.Add(this.panel4);
            this.panelGuideVolume.Font = new Font("メイリオ", 10F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.panelGuideVolume.Location = new Point(17, 24);
            this.panelGuideVolume.Margin = new Padding(3, 4, 3, 4);
            this.panelGuideVolume.Name = "panelGuideVolume";
            this.panelGuideVolume.Size = new Size(490, 70);
            this.panelGuideVolume.TabIndex = 10;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.trackBar_Guidance);
            this.panel4.Controls.Add(this.labelGuidanceVol);
            this.panel4.Location = new Point(18, 8);
            this.panel4.Margin = new Padding(3, 4, 3, 4);
            this.panel4.Name = "panel4";
            this.panel4.Size = new Size(446, 54);
            this.panel4.TabIndex = 14;
            // 
            // trackBar_Guidance
            // 
            this.trackBar_Guidance.BarColorSelected = Color.FromArgb(0, 96, 160);
            this.trackBar_Guidance.BarColorUnselected = Color.DimGray;
            this.trackBar_Guidance.KeyInput = true;
            this.trackBar_Guidance.Location = new Point(64, 13);
            this.trackBar_Guidance.Margin = new Padding(3, 4, 3, 4);
            this.trackBar_Guidance.Maximum = 5;
            this.trackBar_Guidance.Name = "trackBar_Guidance";
            this.trackBar_Guidance.Size = new Size(362, 29);
            this.trackBar_Guidance.TabIndex = 92;
            this.trackBar_Guidance.TabStop = false;
            this.trackBar_Guidance.Thick = 5;
            this.trackBar_Guidance.ThickSelected = 0;
            this.trackBar_Guidance.Thumb = Properties.Resources.thumb;
            this.trackBar_Guidance.ThumbSize = new Size(19, 19);
            this.trackBar_Guidance.Value = 3;
            this.trackBar_Guidance.ValueChanged += new EventHandler(this.TrackBarGuidance_ValueChanged);
            // 
            // labelGuidanceVol
            // 
            this.labelGuidanceVol.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.labelGuidanceVol.Location = new Point(4, 13);
            this.labelGuidanceVol.Name = "labelGuidanceVol";
            this.labelGuidanceVol.Size = new Size(58, 32);
            this.labelGuidanceVol.TabIndex = 93;
            this.labelGuidanceVol.Text = "3";
            this.labelGuidanceVol.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tabPageWifi
            // 
            this.tabPageWifi.BackColor = Color.FromArgb(48, 48, 48);
            this.tabPageWifi.Controls.Add(this.labelWiFi_PassReset);
            this.tabPageWifi.Controls.Add(this.panel1);
            this.tabPageWifi.Location = new Point(4, 34);
            this.tabPageWifi.Name = "tabPageWifi";
            this.tabPageWifi.Size = new Size(527, 483);
            this.tabPageWifi.TabIndex = 3;
            this.tabPageWifi.Text = "Wi-Fi";
            // 
            // labelWiFi_PassReset
            // 
            this.labelWiFi_PassReset.AutoSize = true;
            this.labelWiFi_PassReset.Font = new Font("メイリオ", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.labelWiFi_PassReset.Location = new Point(35, 12);
            this.labelWiFi_PassReset.Margin = new Padding(4, 0, 4, 0);
            this.labelWiFi_PassReset.Name = "labelWiFi_PassReset";
            this.labelWiFi_PassReset.Size = new Size(156, 21);
            this.labelWiFi_PassReset.TabIndex = 24;
            this.labelWiFi_PassReset.Text = "Wi-Fi password reset";
            // 
            // panel1
            // 
            this.panel1.BorderStyle = BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.chBoxWiFi_PassReset);
            this.panel1.Controls.Add(this.labelWifi_Info);
            this.panel1.Font = new Font("メイリオ", 10F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.panel1.Location = new Point(16, 24);
            this.panel1.Margin = new Padding(3, 4, 3, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(490, 129);
            this.panel1.TabIndex = 23;
            // 
            // chBoxWiFi_PassReset
            // 
            this.chBoxWiFi_PassReset.AutoSize = true;
            this.chBoxWiFi_PassReset.Location = new Point(38, 91);
            this.chBoxWiFi_PassReset.Name = "chBoxWiFi_PassReset";
            this.chBoxWiFi_PassReset.Size = new Size(211, 25);
            this.chBoxWiFi_PassReset.TabIndex = 26;
            this.chBoxWiFi_PassReset.Text = "Reset the Wi-Fi password.";
            this.chBoxWiFi_PassReset.UseVisualStyleBackColor = true;
            // 
            // labelWifi_Info
            // 
            this.labelWifi_Info.Location = new Point(11, 17);
            this.labelWifi_Info.Name = "labelWifi_Info";
            this.labelWifi_Info.Padding = new Padding(2, 0, 2, 0);
            this.labelWifi_Info.Size = new Size(464, 71);
            this.labelWifi_Info.TabIndex = 25;
            this.labelWifi_Info.Text = "If checked, the Wi-Fi password is reset.\r\nPlease use smartphone application to change the password.";
            // 
            // radioAudioRec_On
            // 
            this.radioAudioRec_On.AutoSize = true;
            this.radioAudioRec_On.Checked = true;
            this.radioAudioRec_On.Location = new Point(250, 12);
            this.radioAudioRec_On.Margin = new Padding(3, 4, 3, 4);
            this.radioAudioRec_On.Name = "radioAudioRec_On";
            this.radioAudioRec_On.Size = new Size(76, 25);
            this.radioAudioRec_On.TabIndex = 4;
            this.radioAudioRec_On.TabStop = true;
            this.radioAudioRec_On.Text = "Record";
            this.radioAudioRec_On.UseVisualStyleBackColor = true;
            // 
            // SettingWindow
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(66, 66, 66);
            this.ClientSize = new Size(536, 562);
            this.Controls.Add(this.buttonDefault);
            this.Controls.Add(this.labelDrvVersion);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Font = new Font("MS UI Gothic", 10F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.ForeColor = Color.White;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Margin = new Padding(4, 5, 4, 5);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingWindow";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Recorder setting";
            this.Load += new EventHandler(this.SettingWindow_Load);
            this.tabControl.ResumeLayout(false);
            this.tabPageParkining.ResumeLayout(false);
            this.tabPageParkining.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_ParkRecEnd)).EndInit();
            this.panelParkEnd.ResumeLayout(false);
            this.panelParkEnd.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_ParkOverWrite)).EndInit();
            this.panelParkOverWrite.ResumeLayout(false);
            this.panelParkOverWrite.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_ParkRecStart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_ParkRecSense)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_ParkRecTime)).EndInit();
            this.panelParkStart.ResumeLayout(false);
            this.panelParkStart.PerformLayout();
            this.panelParkRecTime.ResumeLayout(false);
            this.panelParkRecTime.PerformLayout();
            this.panelParkSense.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trackBar_ParkRecSense)).EndInit();
            this.tabPageVideo.ResumeLayout(false);
            this.tabPageVideo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_EventRecOverWrite)).EndInit();
            this.panelOverWriteEvent.ResumeLayout(false);
            this.panelOverWriteEvent.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_ManualRecOverWrite)).EndInit();
            this.panelOverWriteManual.ResumeLayout(false);
            this.panelOverWriteManual.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_RecordAudio)).EndInit();
            this.panelAudioRec.ResumeLayout(false);
            this.panelAudioRec.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_VideoQuality)).EndInit();
            this.panelVideoQuality.ResumeLayout(false);
            this.panelVideoQuality.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_EventRecSens)).EndInit();
            this.panelEventSense.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trackBar_EventRecSense)).EndInit();
            this.tabPageSystem.ResumeLayout(false);
            this.tabPageSystem.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_Timezone)).EndInit();
            this.panelTimezone.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picBox_PlayVolume)).EndInit();
            this.panelPlayVolume.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trackBar_PlayVolume)).EndInit();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picBox_GuideVolume)).EndInit();
            this.panelGuideVolume.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trackBar_Guidance)).EndInit();
            this.tabPageWifi.ResumeLayout(false);
            this.tabPageWifi.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Label labelEventSense;
        private Panel panelEventSense;
        private Button buttonCancel;
        private Button buttonOK;
        /// <summary>
        /// Custom tab control whose NormalTabs, ActiveTabs and BgColor style properties are set in
        /// both the designer code and the constructor.
        /// </summary>
        private OriginalTabControl tabControl;
        private TabPage tabPageVideo;
        private TabPage tabPageParkining;
        private TabPage tabPageSystem;
        private Label labelGuideVolume;
        private PictureBox picBox_EventRecSens;
        private PictureBox picBox_GuideVolume;
        private Label label_PlaybackVolume;
        /// <summary>
        /// Playback volume slider; the constructor hides it, and no load or save path reads or
        /// writes it.
        /// </summary>
        private TrackBarCustom.FakeTrackBar trackBar_PlayVolume;
        private Label labelPlayVolume;
        private Panel panelPlayVolume;
        private Panel panel2;
        private Label labelOverWriteEvent;
        private PictureBox picBox_EventRecOverWrite;
        private Panel panelOverWriteEvent;
        private RadioButton radio_EventRecOverWrite_On;
        private RadioButton radio_EventRecOverWrite_Off;
        private Label labelOverWriteManual;
        private PictureBox picBox_ManualRecOverWrite;
        private Panel panelOverWriteManual;
        private RadioButton radio_ManualRecOverWrite_On;
        private RadioButton radio_ManualRecOverWrite_Off;
        private Label labelAudioRec;
        private PictureBox picBox_RecordAudio;
        private Panel panelAudioRec;
        private RadioButton radioAudioRec_Off;
        private Label labelVideoQuality;
        private PictureBox picBox_VideoQuality;
        private Panel panelVideoQuality;
        private RadioButton radioVideoQuality_VeryHigh;
        private RadioButton radioVideoQuality_Long;
        private RadioButton radioVideoQuality_Normal;
        private Label label_EventRecSenseValue;
        private TrackBarCustom.FakeTrackBar trackBar_EventRecSense;
        private Label label_EventRecSens_Low;
        private Label label_EventRecSens_High;
        private PictureBox picBox_PlayVolume;
        private Panel panelGuideVolume;
        private Panel panel4;
        private Label labelGuidanceVol;
        private TrackBarCustom.FakeTrackBar trackBar_Guidance;
        private PictureBox picBox_ParkRecEnd;
        private Label labelParkEnd;
        private Panel panelParkEnd;
        private RadioButton radio_ParkRecEnd_Off;
        private RadioButton radio_ParkRecEnd_b1m;
        private RadioButton radio_ParkRecEnd_b30s;
        private RadioButton radio_ParkRecEnd_b3m;
        private Label labelParkOverWrite;
        private PictureBox picBox_ParkOverWrite;
        private Panel panelParkOverWrite;
        private RadioButton radio_ParkOverWrite_On;
        private RadioButton radio_ParkOverWrite_Off;
        private PictureBox picBox_ParkRecStart;
        private PictureBox picBox_ParkRecSense;
        private Label labelParkStart;
        private PictureBox picBox_ParkRecTime;
        private Panel panelParkStart;
        private RadioButton radio_ParkRecStart_Off;
        private RadioButton radio_ParkRecStart_a1m;
        private RadioButton radio_ParkRecStart_a30s;
        private RadioButton radio_ParkRecStart_a3m;
        private Label labelParkRecTime;
        private Panel panelParkRecTime;
        private RadioButton radioParkEventTime_Off;
        private RadioButton radioParkEventTime_15sec;
        private RadioButton radioParkEventTime_30sec;
        private RadioButton radioParkEventTime_1min;
        private Label labelParkSense;
        private Panel panelParkSense;
        private Label label_ParkRecSenseValue;
        private TrackBarCustom.FakeTrackBar trackBar_ParkRecSense;
        private Label label_ParkEventSens_High;
        private Label label_ParkEventSens_Low;
        private Label labelDrvVersion;
        private Button buttonDefault;
        private TabPage tabPageWifi;
        private RadioButton radioVideoQuality_High;
        private Label labelWiFi_PassReset;
        private Panel panel1;
        private CheckBox chBoxWiFi_PassReset;
        private Label labelWifi_Info;
        private Label labelTimezone;
        private Panel panelTimezone;
        private Label labelTimeZone_Info;
        /// <summary>
        /// Time zone selector inside panelTimezone, which the constructor hides; no code in this
        /// class fills or reads it.
        /// </summary>
        private ComboBox comboTimeZone;
        private PictureBox picBox_Timezone;
        private RadioButton radioAudioRec_On;

        #endregion

        #region 独自型

        /// <summary>
        /// Holds one settings image and converts it to and from the binary layout described by
        /// paramDatas; SaveSetting and LoadSetting return 0 for success and -1 for failure.
        /// </summary>
        [DataContract]
        public class SettingParam
        {
            /// <summary>
            /// Keys into paramDatas; the enum values are only identifiers, while byte positions
            /// come from each PARAM's Addr and Length.
            /// </summary>
            enum PARAM_ID
            {
                HEADER = 0,
                MODEL,
                VERSION,
                CREATION_DATE,
                DATA_END_ADDR,
                NO_VERIFY_CHECKSUM,
                CHECKSUM,
                PARKREC_TIME,
                PARKREC_OVERWRITE,
                PARKREC_SENSIBILITY,
                PARKREC_START,
                PARKREC_END,
                AUDIO_RECORD,
                EVENTREC_SENSIBILITY,
                MANUAL_OVERWRITE,
                EVENT_OVERWRITE,
                VIDEO_QUALITY,
                GUIDANCE_VOLUME,
                TIMEZONE,
                WIFI_PASS_RESET,
                RECORDER_VERSION,
                RECORDER_DIAGNOSTIC,
                PARAMEND
            };

            /// <summary>
            /// Byte offset and byte count of one field inside the file image.
            /// </summary>
            private class PARAM
            {
                public PARAM(int addr_, int length_)
                {
                    this.Addr = addr_;
                    this.Length = length_;
                }

                public int Addr { get; set; }
                public int Length { get; set; }
            }

            
            /// <summary>
            /// Written at offset 6; LoadSetting does not compare it.
            /// </summary>
            readonly byte versionID = 0;
            /// <summary>
            /// Written as four ASCII bytes at offset 0 and compared exactly on load, so a file
            /// starting with anything else is rejected.
            /// </summary>
            readonly string headerID = "SETD";
            /// <summary>
            /// End of the header block: the checksum covers bytes 16 to 255, and the diagnostic
            /// block starts at 256.
            /// </summary>
            readonly int headDataBlockSize = 256;
            /// <summary>
            /// 256-byte header block plus 2048 diagnostic bytes gives 2304 bytes, the size of every
            /// file SaveSetting writes.
            /// </summary>
            readonly int fileSize = 2048 + 256;
            /// <summary>
            /// Written as two bytes at offset 4 in machine byte order (0x0E 0x00 on little-endian
            /// Windows) and compared on load; any other model ID makes the file fail to load.
            /// </summary>
            readonly ushort modelID = 14;
            /// <summary>
            /// The last byte holding a setting, the Wi-Fi reset flag at 43; it is written into the
            /// file's data-end byte.
            /// </summary>
            readonly byte writeDataEndAddr = 43;
            /// <summary>
            /// Limit used by exist() in LoadSetting; it changes only when the file's data-end byte
            /// is at least 0x10, and otherwise keeps its earlier value, 43 on a new instance.
            /// </summary>
            byte readDataEndAddr = 43;
            /// <summary>
            /// Each field's offset and length; fields 16–26 are one byte each, and the unlisted
            /// gaps (27–36, 39–42, 44–127, 132–255) stay zero on save.
            /// </summary>
            readonly Dictionary<PARAM_ID, PARAM> paramDatas = new Dictionary<PARAM_ID, PARAM>
            {
                {PARAM_ID.HEADER,               new PARAM(0, 4)  },   // 識別子 "SETD"
                {PARAM_ID.MODEL,                new PARAM(4, 2)  },   // モデルID
                {PARAM_ID.VERSION,              new PARAM(6, 1)  },   // バージョンID
                {PARAM_ID.CREATION_DATE,        new PARAM(7, 6)  },   // 保存日時
                {PARAM_ID.DATA_END_ADDR,        new PARAM(13, 1)  },   // データエンドアドレス　書込み時は常に43 drvが無加工で書いて書き出し、書き出し時に256バイトブロックを埋めている
                {PARAM_ID.NO_VERIFY_CHECKSUM,   new PARAM(14, 1) },   // ベリファイが必須でない場合0xffでない値が入る
                {PARAM_ID.CHECKSUM,             new PARAM(15, 1) },   // index=16~255の XOR
                {PARAM_ID.PARKREC_TIME,         new PARAM(16, 1) },   // [0]off [1]15s [2]30s [3]1m
                {PARAM_ID.PARKREC_OVERWRITE,    new PARAM(17, 1) },   // [0]off [1]on
                {PARAM_ID.PARKREC_SENSIBILITY,  new PARAM(18, 1) },   // [0]だ [1]弱 [2]中 [3]強
                {PARAM_ID.PARKREC_START,        new PARAM(19, 1) },   // [0]off [1]30s [2]1m [3]3m
                {PARAM_ID.PARKREC_END,          new PARAM(20, 1) },   // [0]off [1]30s [2]1m [3]3m
                {PARAM_ID.AUDIO_RECORD,         new PARAM(21, 1) },   // [0]off [1]on
                {PARAM_ID.EVENTREC_SENSIBILITY, new PARAM(22, 1) },   // [0]だ [1]弱 [2]中 [3]強
                {PARAM_ID.MANUAL_OVERWRITE,     new PARAM(23, 1) },   // [0]off [1]on
                {PARAM_ID.EVENT_OVERWRITE,      new PARAM(24, 1) },   // [0]off [1]on
                {PARAM_ID.VIDEO_QUALITY,        new PARAM(25, 1) },   // [0]3M [1]14M [2]5M [3]2.5M
                {PARAM_ID.GUIDANCE_VOLUME,      new PARAM(26, 1) },   // [0]off [1]1 [2]2 [3]3 [4]4 [5]5
                {PARAM_ID.TIMEZONE,             new PARAM(37, 2) },   // 時差を分単位の数値で格納 ex.180分 = [0x00][0xB4]
                {PARAM_ID.WIFI_PASS_RESET,      new PARAM(43, 1) },   // [0]off, [0xff]on
                {PARAM_ID.RECORDER_VERSION,     new PARAM(128, 4)},   // SD_ARCシールに記載してあるプログラムバージョン番号 全角半角使用可  機種名の記載はなくてよい ※偶数個必ず。 drvが押し込んでくるバージョン
                {PARAM_ID.RECORDER_DIAGNOSTIC,  new PARAM(256, 2048)   } // ドラレコから吐かれた診断情報ファイルをそのままバイナリで格納 ※不要ならファイルから除外する
            };

            /// <summary>
            /// 38 offsets in minutes, from 840 (14 × 60) down to −720, with half- and
            /// three-quarter-hour entries such as 765 (12 × 60 + 45).
            /// </summary>
            readonly List<short> timeZoneValue = new List<short> { 14 * 60, 13 * 60, 12 * 60 + 45, 12 * 60, 11 * 60, 10 * 60 + 30, 10 * 60, 9 * 60 + 30, 9 * 60, 8 * 60 + 45, 8 * 60, 7 * 60, 6 * 60 + 30, 6 * 60, 5 * 60 + 45, 5 * 60 + 30, 5 * 60, 4 * 60 + 30, 4 * 60, 3 * 60 + 30, 3 * 60, 2 * 60, 60, 0, -60, -120, -180, -3 * 60 - 30, -4 * 60, -5 * 60, -6 * 60, -7 * 60, -8 * 60, -9 * 60, -9 * 60 - 30, -10 * 60, -11 * 60, -12 * 60 };
            public List<short> TimeZoneValue => timeZoneValue; // GMT-12:00からGMT+14:00に対応する時差の値 

            /// <summary>
            /// Starts from Defaults, so any field that LoadSetting does not find in a file keeps
            /// its default; DrvVersion and Diagnoctic start as null.
            /// </summary>
            public SettingParam()
            {
                ParkRecTime = Defaults.ParkRecTime;
                ParkRecOverWrite = Defaults.ParkRecOverWrite;
                ParkRecSense = Defaults.ParkRecSense;
                ParkRecStart = Defaults.ParkRecStart;
                ParkRecEnd = Defaults.ParkRecEnd;
                RecordAudio = Defaults.RecordAudio;
                EventRecSense = Defaults.EventRecSense;
                ManualOverWrite = Defaults.ManualOverWrite;
                EventOverWrite = Defaults.EventOverWrite;
                VideoQuality = Defaults.VideoQuality;
                GuidanceVolume = Defaults.GuidanceVolume;
                WiFiPassReset = Defaults.WiFiPassReset;
                DrvVersion = null;
                Diagnoctic = null;
            }

            /// <summary>
            /// Each setting is kept as an int but written as one byte, so only values 0–255 are
            /// stored as they are; LoadSetting reads each back as 0–255.
            /// </summary>
            [DataMember]
            public int ParkRecTime { get; set; }
            [DataMember]
            public int ParkRecOverWrite { get; set; }
            [DataMember]
            public int ParkRecSense { get; set; }
            [DataMember]
            public int ParkRecStart { get; set; }
            [DataMember]
            public int ParkRecEnd { get; set; }
            [DataMember]
            public int RecordAudio { get; set; }
            [DataMember]
            public int EventRecSense { get; set; }
            [DataMember]
            public int ManualOverWrite { get; set; }
            [DataMember]
            public int EventOverWrite { get; set; }
            [DataMember]
            public int VideoQuality { get; set; }
            [DataMember]
            public int GuidanceVolume { get; set; }
            [DataMember]
            public Int16 TimeZone { get; set; }
            [DataMember]
            public bool WiFiPassReset { get; set; }
            [DataMember]
            public string DrvVersion { get; set; }
            [DataMember]
            public byte[] Diagnoctic { get; set; }

            /// <summary>
            /// Creates or truncates the file, then writes the full 2304-byte image in one call; an
            /// exception at any step, such as a value longer than its field, makes it return -1.
            /// </summary>
            public int SaveSetting(string filePath_)
            {
                try
                {
                    //セキュリティ情報を作成し、Users全員に最高のアクセス権限「FullControl」を与えます
                    FileSystemAccessRule everyoneAccessRule = new FileSystemAccessRule(
                        new NTAccount("Everyone"), FileSystemRights.FullControl, AccessControlType.Allow);
                    // The new file gets an access rule granting FullControl to the account named
                    // "Everyone"; this rule is passed to the FileStream constructor, so it applies
                    // only when the file is created.
                    FileSecurity fileSecurity = new FileSecurity();
                    fileSecurity.AddAccessRule(everyoneAccessRule);

                    // ファイルにストリームでバイナリ書き込み
                    using (FileStream fs = new FileStream(
                        filePath_, FileMode.Create, FileSystemRights.Write, FileShare.None, 16318, FileOptions.None, fileSecurity))
                    {
                        // BinaryWriter writes the byte array as is, with no length prefix, so the
                        // file is exactly the 2304-byte buffer.
                        using (BinaryWriter bw = new BinaryWriter(fs))
                        {
                            // Starts all zero, so bytes no field writes are 0; this includes the
                            // NO_VERIFY_CHECKSUM byte at 14, so files from this method are always
                            // checksum-checked on load.
                            byte[] dataBytes = new byte[fileSize];

                            // 書込みデータを生成
                            {
                                // Copies exactly Length bytes from the start of the given array to
                                // the field's offset; a shorter source array throws, which ends
                                // the save with -1.
                                Action<Byte[], PARAM_ID> copyArrayByte = (byte[] bs, PARAM_ID id) =>
                                    {
                                        int destAddr = paramDatas[id].Addr;
                                        int length = paramDatas[id].Length;
                                        Array.Copy(bs, 0, dataBytes, destAddr, length);
                                    };

                                copyArrayByte(Encoding.ASCII.GetBytes(headerID), PARAM_ID.HEADER);
                                copyArrayByte(BitConverter.GetBytes(modelID), PARAM_ID.MODEL);
                                copyArrayByte(new byte[] { versionID }, PARAM_ID.VERSION);
                                copyArrayByte(new byte[] { writeDataEndAddr }, PARAM_ID.DATA_END_ADDR);
                                
                                // Six bytes: year minus 2000, month, day, hour, minute, second,
                                // each taken from local time.
                                var dt = DateTime.Now;
                                copyArrayByte(new byte[] { (byte)(dt.Year - 2000), (byte)(dt.Month), (byte)(dt.Day), (byte)(dt.Hour), (byte)(dt.Minute), (byte)(dt.Second) }, PARAM_ID.CREATION_DATE);
                                // Each setting is cast to one byte and written to its one-byte
                                // field.
                                copyArrayByte(new byte[] { (byte)ParkRecTime }, PARAM_ID.PARKREC_TIME);
                                copyArrayByte(new byte[] { (byte)ParkRecOverWrite }, PARAM_ID.PARKREC_OVERWRITE);
                                copyArrayByte(new byte[] { (byte)ParkRecSense }, PARAM_ID.PARKREC_SENSIBILITY);
                                copyArrayByte(new byte[] { (byte)ParkRecStart }, PARAM_ID.PARKREC_START);
                                copyArrayByte(new byte[] { (byte)ParkRecEnd }, PARAM_ID.PARKREC_END);
                                copyArrayByte(new byte[] { (byte)VideoQuality }, PARAM_ID.VIDEO_QUALITY);
                                copyArrayByte(new byte[] { (byte)RecordAudio }, PARAM_ID.AUDIO_RECORD);
                                copyArrayByte(new byte[] { (byte)EventRecSense }, PARAM_ID.EVENTREC_SENSIBILITY);
                                copyArrayByte(new byte[] { (byte)ManualOverWrite }, PARAM_ID.MANUAL_OVERWRITE);
                                copyArrayByte(new byte[] { (byte)EventOverWrite }, PARAM_ID.EVENT_OVERWRITE);

                                copyArrayByte(new byte[] { (byte)(GuidanceVolume) }, PARAM_ID.GUIDANCE_VOLUME);
                                // The Wi-Fi flag is stored as 0xFF or 0; LoadSetting treats only
                                // 0xFF as set.
                                copyArrayByte(new byte[] { WiFiPassReset ? (byte)0xFF : (byte)0 }, PARAM_ID.WIFI_PASS_RESET);
                                // Version field is four bytes, zero-padded; a version of "12"
                                // becomes 31 32 00 00, and LoadSetting strips the zeros. A version
                                // longer than four ASCII bytes throws, so the save fails.
                                byte[] temp = Enumerable.Repeat<byte>(0, paramDatas[PARAM_ID.RECORDER_VERSION].Length).ToArray();
                                if (!string.IsNullOrEmpty(DrvVersion))
                                {
                                    byte[] drvBytes = Encoding.ASCII.GetBytes(DrvVersion);
                                    Array.Copy(drvBytes, temp, drvBytes.Length);
                                }
                                copyArrayByte(temp, PARAM_ID.RECORDER_VERSION);
                                // Diagnostic data is zero-padded to 2048 bytes; a block longer
                                // than that throws and fails the save.
                                temp = Enumerable.Repeat<byte>(0, paramDatas[PARAM_ID.RECORDER_DIAGNOSTIC].Length).ToArray();
                                if (Diagnoctic != null)
                                {
                                    Array.Copy(Diagnoctic, 0, temp, 0, Diagnoctic.Length);
                                }
                                copyArrayByte(temp, PARAM_ID.RECORDER_DIAGNOSTIC);

                                // チェックサム 計算を最後に行わないと数値が変わってしまうので注意 [CHECKSUM+1]から[headDataBlockSize-1]のXOR値
                                byte checkSum = 0;
                                // XOR of bytes 16–255: if only bytes 16 = 0x02, 17 = 0x01 and 25 =
                                // 0x02 were set, the sum would be 0x02 ^ 0x01 ^ 0x02 = 0x01; the
                                // diagnostic block at 256 is not covered.
                                for (int i = paramDatas[PARAM_ID.CHECKSUM].Addr + 1; i < headDataBlockSize; i++)  // [CHECKBATAから後ろ256-15-1=240バイト
                                    checkSum ^= dataBytes[i];
                                // Written last so that every covered byte is already in place when
                                // the sum is taken.
                                copyArrayByte(new byte[] { checkSum }, PARAM_ID.CHECKSUM);
                            }
                            // Writes the whole header and diagnostic image at once.
                            bw.Write(dataBytes);
                        }
                    }
                }
                catch
                {
                    return -1;
                }

                return 0;
            }

            /// <summary>
            /// Fills this instance from a file image; fields outside the file's data-end address
            /// keep their current values. The diagnostic block is taken only when the file has at
            /// least 2304 bytes and is null otherwise. Any read past the end of a short file throws
            /// and gives -1.
            /// </summary>
            public int LoadSetting(string filePath_)
            {
                try
                {
                    // The MemoryStream is opened but never used for the read; the file is read
                    // into dataBytes.
                    using (FileStream fs = File.OpenRead(filePath_))
                    using (var ms = new MemoryStream())
                    {
                        // The buffer is sized to the file, so later fixed-offset reads throw on
                        // short files; a file under 256 bytes fails when the checksum is checked.
                        byte[] dataBytes = new byte[fs.Length];
                        fs.Read(dataBytes, 0, dataBytes.Length);
                        {
                            // Returns a copy of one field's bytes; an offset beyond the buffer
                            // throws and is caught as -1.
                            Func<PARAM_ID, byte[]> getParamByteArray = (PARAM_ID id) =>
                                {
                                    int addr = paramDatas[id].Addr;
                                    int length = paramDatas[id].Length;
                                    byte[] parameter = new byte[length];
                                    Array.Copy(dataBytes, addr, parameter, 0, length);
                                    return parameter;
                                };

                            // True when the field's last byte lies at or before readDataEndAddr:
                            // PARKREC_TIME (16) passes at 43, while with a data-end byte of 20,
                            // AUDIO_RECORD at 21 fails and keeps its default.
                            Func<PARAM_ID, bool> exist = (PARAM_ID param_id) => 
                                paramDatas[param_id].Addr + paramDatas[param_id].Length - 1 <= readDataEndAddr;


                            // ヘッダ比較
                            if (Encoding.ASCII.GetString(getParamByteArray(PARAM_ID.HEADER)) != headerID)
                                return -1;

                            // モデルID比較
                            if (BitConverter.ToUInt16(getParamByteArray(PARAM_ID.MODEL), 0) != modelID)
                                return -1;

                            // Values below 0x10 would leave no setting field readable, so they are
                            // ignored and the earlier limit stays.
                            var dataReadEndAddr = getParamByteArray(PARAM_ID.DATA_END_ADDR)[0];
                            if (dataReadEndAddr >= 0x10)
                            {
                                readDataEndAddr = dataReadEndAddr;
                            }

                            // チェックサム比較
                            if (getParamByteArray(PARAM_ID.NO_VERIFY_CHECKSUM)[0] != 0xff)
                            {
                                // Verification is skipped only when byte 14 is 0xFF; a stored sum
                                // that differs from the XOR of bytes 16–255 rejects the file
                                // before any setting is changed.
                                byte readCheckSum = getParamByteArray(PARAM_ID.CHECKSUM)[0];

                                byte calcCheckSum = 0;
                                for (int i = paramDatas[PARAM_ID.CHECKSUM].Addr + 1; i < headDataBlockSize; i++)
                                    calcCheckSum ^= dataBytes[i];

                                if (calcCheckSum != readCheckSum)
                                    return -1;
                            }

                            // Each setting is copied only when exist() says the file covers it, so
                            // values from a short data area override only part of the defaults.
                            if (exist(PARAM_ID.PARKREC_TIME))
                                this.ParkRecTime = getParamByteArray(PARAM_ID.PARKREC_TIME)[0];
                            if (exist(PARAM_ID.PARKREC_OVERWRITE))
                                this.ParkRecOverWrite = getParamByteArray(PARAM_ID.PARKREC_OVERWRITE)[0];
                            if (exist(PARAM_ID.PARKREC_SENSIBILITY))
                                this.ParkRecSense = getParamByteArray(PARAM_ID.PARKREC_SENSIBILITY)[0];
                            if (exist(PARAM_ID.PARKREC_START))
                                this.ParkRecStart = getParamByteArray(PARAM_ID.PARKREC_START)[0];
                            if (exist(PARAM_ID.PARKREC_END))
                                this.ParkRecEnd = getParamByteArray(PARAM_ID.PARKREC_END)[0];
                            if (exist(PARAM_ID.AUDIO_RECORD))
                                this.RecordAudio = getParamByteArray(PARAM_ID.AUDIO_RECORD)[0];
                            if (exist(PARAM_ID.EVENTREC_SENSIBILITY))
                                this.EventRecSense = getParamByteArray(PARAM_ID.EVENTREC_SENSIBILITY)[0];
                            if (exist(PARAM_ID.MANUAL_OVERWRITE))
                                this.ManualOverWrite = getParamByteArray(PARAM_ID.MANUAL_OVERWRITE)[0];
                            if (exist(PARAM_ID.EVENT_OVERWRITE))
                                this.EventOverWrite = getParamByteArray(PARAM_ID.EVENT_OVERWRITE)[0];
                            if (exist(PARAM_ID.VIDEO_QUALITY))
                                this.VideoQuality = getParamByteArray(PARAM_ID.VIDEO_QUALITY)[0];
                            if (exist(PARAM_ID.GUIDANCE_VOLUME))
                                this.GuidanceVolume = getParamByteArray(PARAM_ID.GUIDANCE_VOLUME)[0];
                            if (exist(PARAM_ID.WIFI_PASS_RESET))
                                this.WiFiPassReset = getParamByteArray(PARAM_ID.WIFI_PASS_RESET)[0] == 0xFF;

                            // 範囲指定してのバージョン取得は行わない drvが使わないので。ダイアグはファイルに含まれる時だけ取得する
                            this.Diagnoctic = dataBytes.Length >= paramDatas[PARAM_ID.RECORDER_DIAGNOSTIC].Addr + paramDatas[PARAM_ID.RECORDER_DIAGNOSTIC].Length ? getParamByteArray(PARAM_ID.RECORDER_DIAGNOSTIC) : null;
                            // The version is read regardless of the data-end address; the four
                            // bytes are decoded as ASCII with zero bytes removed, so an all-zero
                            // field gives an empty string.
                            this.DrvVersion = Encoding.ASCII.GetString(getParamByteArray(PARAM_ID.RECORDER_VERSION)).Replace("\0", string.Empty);
                        }
                    }
                }
                catch { return -1; }

                return 0;
            }

            /// <summary>
            /// Uses the same folder and file names as the dialog: it tries settings.old first and
            /// returns its result if 0, otherwise the result of loading settings.bin.
            /// </summary>
            public int Read(string baseDirectory_)
            {
                string fileLocation = Path.Combine(baseDirectory_, ".\\SYSTEM");
                string filePath = Path.Combine(fileLocation, "settings.bin");
                string oldFilePath = Path.Combine(fileLocation, "settings.old");

                int sts = LoadSetting(oldFilePath);
                if (sts == 0) return sts;
                else return LoadSetting(filePath);
            }


            /// <summary>
            /// Returns the year as two bytes, reversed by default; on little-endian Windows this
            /// gives the high byte first, so 0x0102 becomes 01 02.
            /// </summary>
            private byte[] GetYearByte(ushort year_, bool little2big_ = true)
            {
                byte[] temp = BitConverter.GetBytes(year_);
                if (little2big_) temp = temp.Reverse().ToArray();
                return temp;
            }
        }
        #endregion
    }
}
