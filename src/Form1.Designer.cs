namespace AdvancedPing
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.btnReset = new System.Windows.Forms.Button();
            this.dgPingAnalytics = new System.Windows.Forms.DataGridView();
            this.label7 = new System.Windows.Forms.Label();
            this.dgResult = new System.Windows.Forms.DataGridView();
            this.txtMultipleHost = new System.Windows.Forms.TextBox();
            this.btnExportPing = new System.Windows.Forms.Button();
            this.btnStopPing = new System.Windows.Forms.Button();
            this.btnMultiplePing = new System.Windows.Forms.Button();
            this.panelTop = new System.Windows.Forms.Panel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.btnAdvancedPingOverview = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgPingAnalytics)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgResult)).BeginInit();
            this.panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnReset
            // 
            this.btnReset.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnReset.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.btnReset.Location = new System.Drawing.Point(949, 45);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(123, 27);
            this.btnReset.TabIndex = 46;
            this.btnReset.TabStop = false;
            this.btnReset.Text = "Clear/Reset";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // dgPingAnalytics
            // 
            this.dgPingAnalytics.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.dgPingAnalytics.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgPingAnalytics.Location = new System.Drawing.Point(3, 3);
            this.dgPingAnalytics.Name = "dgPingAnalytics";
            this.dgPingAnalytics.Size = new System.Drawing.Size(1203, 214);
            this.dgPingAnalytics.TabIndex = 45;
            this.dgPingAnalytics.TabStop = false;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(20, 25);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(246, 16);
            this.label7.TabIndex = 44;
            this.label7.Text = "Enter destination IP(s) or FQDN to query:";
            // 
            // dgResult
            // 
            this.dgResult.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgResult.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgResult.Location = new System.Drawing.Point(0, 0);
            this.dgResult.Name = "dgResult";
            this.dgResult.Size = new System.Drawing.Size(1222, 347);
            this.dgResult.TabIndex = 43;
            this.dgResult.TabStop = false;
            // 
            // txtMultipleHost
            // 
            this.txtMultipleHost.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtMultipleHost.Location = new System.Drawing.Point(23, 48);
            this.txtMultipleHost.Name = "txtMultipleHost";
            this.txtMultipleHost.Size = new System.Drawing.Size(708, 22);
            this.txtMultipleHost.TabIndex = 42;
            // 
            // btnExportPing
            // 
            this.btnExportPing.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnExportPing.Location = new System.Drawing.Point(1072, 45);
            this.btnExportPing.Name = "btnExportPing";
            this.btnExportPing.Size = new System.Drawing.Size(135, 27);
            this.btnExportPing.TabIndex = 41;
            this.btnExportPing.TabStop = false;
            this.btnExportPing.Text = "Export to File";
            this.btnExportPing.UseVisualStyleBackColor = true;
            this.btnExportPing.Click += new System.EventHandler(this.btnExportPing_Click);
            // 
            // btnStopPing
            // 
            this.btnStopPing.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnStopPing.ForeColor = System.Drawing.Color.Red;
            this.btnStopPing.Location = new System.Drawing.Point(848, 45);
            this.btnStopPing.Name = "btnStopPing";
            this.btnStopPing.Size = new System.Drawing.Size(101, 27);
            this.btnStopPing.TabIndex = 40;
            this.btnStopPing.TabStop = false;
            this.btnStopPing.Text = "Stop Ping";
            this.btnStopPing.UseVisualStyleBackColor = true;
            this.btnStopPing.Click += new System.EventHandler(this.btnStopPing_Click);
            // 
            // btnMultiplePing
            // 
            this.btnMultiplePing.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnMultiplePing.ForeColor = System.Drawing.Color.Green;
            this.btnMultiplePing.Location = new System.Drawing.Point(747, 45);
            this.btnMultiplePing.Name = "btnMultiplePing";
            this.btnMultiplePing.Size = new System.Drawing.Size(101, 27);
            this.btnMultiplePing.TabIndex = 39;
            this.btnMultiplePing.TabStop = false;
            this.btnMultiplePing.Text = "Start Ping";
            this.btnMultiplePing.UseVisualStyleBackColor = true;
            this.btnMultiplePing.Click += new System.EventHandler(this.btnMultiplePing_Click);
            // panelTop
            this.panelTop.Controls.Add(this.btnAdvancedPingOverview);
            this.panelTop.Controls.Add(this.label7);
            this.panelTop.Controls.Add(this.btnReset);
            this.panelTop.Controls.Add(this.btnMultiplePing);
            this.panelTop.Controls.Add(this.btnStopPing);
            this.panelTop.Controls.Add(this.btnExportPing);
            this.panelTop.Controls.Add(this.txtMultipleHost);
            this.panelTop.Location = new System.Drawing.Point(12, 41);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(1222, 80);
            this.panelTop.TabIndex = 47;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Location = new System.Drawing.Point(12, 124);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(10, 10, 10, 10);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.dgPingAnalytics);
            this.splitContainer1.Panel2.Controls.Add(this.dgResult);
            this.splitContainer1.Size = new System.Drawing.Size(1222, 701);
            this.splitContainer1.SplitterDistance = 350;
            this.splitContainer1.TabIndex = 48;
            // btnAdvancedPingOverview
            this.btnAdvancedPingOverview.Font = new System.Drawing.Font("Verdana", 12F);
            this.btnAdvancedPingOverview.Location = new System.Drawing.Point(1072, 16);
            this.btnAdvancedPingOverview.Name = "btnAdvancedPingOverview";
            this.btnAdvancedPingOverview.Size = new System.Drawing.Size(134, 25);
            this.btnAdvancedPingOverview.TabIndex = 47;
            this.btnAdvancedPingOverview.TabStop = false;
            this.btnAdvancedPingOverview.Text = "OVERVIEW";
            this.btnAdvancedPingOverview.UseVisualStyleBackColor = true;
            this.btnAdvancedPingOverview.Click += new System.EventHandler(this.btnAdvancedPingOverview_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(1246, 600);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panelTop);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form1";
            this.Text = "EvneNex - Advanced Ping";
            ((System.ComponentModel.ISupportInitialize)(this.dgPingAnalytics)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgResult)).EndInit();
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.DataGridView dgPingAnalytics;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.DataGridView dgResult;
        private System.Windows.Forms.TextBox txtMultipleHost;
        private System.Windows.Forms.Button btnExportPing;
        private System.Windows.Forms.Button btnStopPing;
        private System.Windows.Forms.Button btnMultiplePing;
        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Button btnAdvancedPingOverview;
    }
}
