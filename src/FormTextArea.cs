/*
 * Shows a caption and a block of editable text in a resizable window titled "Error List". Callers
 * set both through LabelText and RtbText.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace telriLio
{
    public class FormTextArea : Form
    {
        /// <summary>
        /// Reads and writes the label directly, replacing the default caption "These errors have
        /// been found".
        /// </summary>
        public string LabelText
        {
            get
            {
                return lbl.Text;
            }
            set
            {
                lbl.Text = value;
            }
        }

        /// <summary>
        /// Passes straight through to the rich text box, so the getter also returns any edits the
        /// user made.
        /// </summary>
        public string RtbText
        {
            get
            {
                return rtb.Text;
            }
            set
            {
                rtb.Text = value;
            }
        }

        public FormTextArea()
        {
            InitializeComponent();

        }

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
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private RichTextBox rtb;
        private Label lbl;




        /// <summary>
        /// The text box is anchored to all four edges so it grows with the window, while the label
        /// auto-sizes to its caption.
        /// </summary>
        private void InitializeComponent()
        {
            this.rtb = new System.Windows.Forms.RichTextBox();
            this.lbl = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // rtb
            // 
            this.rtb.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rtb.Location = new System.Drawing.Point(12, 25);
            this.rtb.Name = "rtb";
            this.rtb.Size = new System.Drawing.Size(706, 224);
            this.rtb.TabIndex = 0;
            this.rtb.Text = "";
            // 
            // lbl
            // 
            this.lbl.AutoSize = true;
            this.lbl.Location = new System.Drawing.Point(12, 9);
            this.lbl.Name = "lbl";
            this.lbl.Size = new System.Drawing.Size(150, 13);
            this.lbl.TabIndex = 1;
            this.lbl.Text = "These errors have been found";
            // 
            // FormTextArea
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(730, 261);
            this.Controls.Add(this.lbl);
            this.Controls.Add(this.rtb);
            this.Name = "FormTextArea";
            this.ShowIcon = false;
            this.Text = "Error List";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
