namespace Agilent.IQ.UserInterface
{
    using System.Windows.Forms;

    /// <summary>
    /// The tool's window.
    /// </summary>
    partial class MainWindow
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// One item per product of each suite found.
        /// </summary>
        private System.Windows.Forms.CheckedListBox productList;

        private System.Windows.Forms.Button verifyButton;

        private System.Windows.Forms.Button cancelButton;

        private System.Windows.Forms.ProgressBar progressBar;

        private System.Windows.Forms.Label statusLabel;

        /// <summary>
        /// Runs the qualification off the UI thread.
        /// </summary>
        private System.ComponentModel.BackgroundWorker worker;

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if the resources should be disposed</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.productList = new System.Windows.Forms.CheckedListBox();
            this.verifyButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.statusLabel = new System.Windows.Forms.Label();
            this.worker = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            //
            // productList
            //
            this.productList.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.productList.CheckOnClick = true;
            this.productList.IntegralHeight = false;
            this.productList.Location = new System.Drawing.Point(12, 12);
            this.productList.Name = "productList";
            this.productList.Size = new System.Drawing.Size(560, 260);
            this.productList.TabIndex = 0;
            //
            // verifyButton
            //
            this.verifyButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.verifyButton.Location = new System.Drawing.Point(416, 282);
            this.verifyButton.Name = "verifyButton";
            this.verifyButton.Size = new System.Drawing.Size(75, 25);
            this.verifyButton.TabIndex = 1;
            this.verifyButton.Text = "Verify";
            this.verifyButton.Click += new System.EventHandler(this.OnVerifyClick);
            //
            // cancelButton
            //
            this.cancelButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.cancelButton.Enabled = false;
            this.cancelButton.Location = new System.Drawing.Point(497, 282);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 25);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new System.EventHandler(this.OnCancelClick);
            //
            // progressBar
            //
            this.progressBar.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(12, 284);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(398, 21);
            this.progressBar.TabIndex = 3;
            //
            // statusLabel
            //
            this.statusLabel.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            this.statusLabel.AutoEllipsis = true;
            this.statusLabel.Location = new System.Drawing.Point(12, 314);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(560, 40);
            this.statusLabel.TabIndex = 4;
            //
            // worker
            //
            this.worker.WorkerSupportsCancellation = true;
            this.worker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.OnDoWork);
            this.worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.OnWorkCompleted);
            //
            // MainWindow
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 362);
            this.Controls.Add(this.productList);
            this.Controls.Add(this.verifyButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.statusLabel);
            this.MinimumSize = new System.Drawing.Size(400, 250);
            this.Name = "MainWindow";
            this.Text = "Software Verification Tool";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
