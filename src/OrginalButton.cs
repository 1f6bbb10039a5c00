using System.Windows.Forms;
using System.Drawing;

namespace MPlayer_FormVer
{
    /// <summary>
    /// Class for generate a button case
    /// </summary>
    public class OrginalButton : Button
    {
        /// <summary>
        /// Set or Get normal image of the button
        /// </summary>
        public Image NormalImage { get; set; }
        /// <summary>
        /// Set or Get pressed image of the button
        /// </summary>
        public Image PressedImage { get; set; }
        /// <summary>
        /// Set or Get disabled image of the button
        /// </summary>
        public Image DisabledImage { get; set; }
        /// <summary>
        /// Set or Get normal background image of the button
        /// </summary>
        public Image NormalBackGroundImage { get; set; }
        /// <summary>
        /// Set or Get pressed background image of the button
        /// </summary>
        public Image PressedBackGroundImage { get; set; }
        /// <summary>
        /// Set or Get disabled background image of the button
        /// </summary>
        public Image DisabledBackGroundImage { get; set; }
        /// <summary>
        /// Get the focused mode of the button
        /// </summary>
        public override bool Focused
        {
            get { return true; }
        }
        /// <summary>
        /// Overrided parameter of showing focused mode
        /// </summary>
        protected override bool ShowFocusCues
        {
            get { return false; }
        }
        /// <summary>
        /// Overrided method of enabled changed
        /// </summary>
        /// <param name="e"></param>
        protected override void OnEnabledChanged(System.EventArgs e)
        {
            if (this.Enabled)
            {
                if (NormalBackGroundImage != null)
                {
                    this.BackgroundImage = NormalBackGroundImage;
                }

                if (NormalImage != null)
                {
                    this.Image = NormalImage;
                }
            }
            else
            {
                if (DisabledBackGroundImage != null)
                {
                    this.BackgroundImage = DisabledBackGroundImage;
                }

                if (DisabledImage != null)
                {
                    this.Image = DisabledImage;
                }
            }

            base.OnEnabledChanged(e);
        }

        /// <summary>
        /// Overrided method of mouse down
        /// </summary>
        /// <param name="mevent"></param>
        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            if (this.PressedBackGroundImage != null)
            {
                this.BackgroundImage = this.PressedBackGroundImage;
            }

            if (this.PressedImage != null)
            {
                this.Image = this.PressedImage;
            }

            base.OnMouseDown(mevent);
        }

        /// <summary>
        /// Overrided method of mouse up
        /// </summary>
        /// <param name="mevent"></param>
        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            if (this.NormalBackGroundImage != null)
            {
                this.BackgroundImage = this.NormalBackGroundImage;
            }

            if (this.NormalImage != null)
            {
                this.Image = this.NormalImage;
            }

            base.OnMouseUp(mevent);
        }
    }
}
