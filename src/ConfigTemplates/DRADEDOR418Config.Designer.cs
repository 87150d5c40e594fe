namespace PlcConfigurationTool.ConfigTemplates
{
    partial class DRADEDOR418Config
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// LTabPanel belongs to the base form, so it must exist before this runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LTabPanel
            // 
            this.LTabPanel.Size = new System.Drawing.Size(979, 440);
            // 
            // DRADEDOR418Config
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.ClientSize = new System.Drawing.Size(998, 531);
            this.MinimumSize = new System.Drawing.Size(801, 450);
            this.Name = "DRADEDOR418Config";
            this.Text = "DRADEDOR418Config";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
