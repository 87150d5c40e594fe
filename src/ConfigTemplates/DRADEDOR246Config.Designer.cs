namespace PlcConfigurationTool.ConfigTemplates
{
    partial class DRADEDOR246Config
    {
        private System.ComponentModel.IContainer components;


        protected override void Dispose(bool disposing)
        {
            // Only an explicit dispose releases the components; a finalizer call skips other
            // managed objects.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LTabPanel
            // 
            this.LTabPanel.Size = new System.Drawing.Size(766, 320);
            // 
            // DRADEDOR246Config
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.ClientSize = new System.Drawing.Size(785, 411);
            this.MinimumSize = new System.Drawing.Size(801, 450);
            this.Name = "DRADEDOR246Config";
            this.Text = "DRADEDOR246Config";
            this.ResumeLayout(false);
            this.PerformLayout();

        }


    }
}
