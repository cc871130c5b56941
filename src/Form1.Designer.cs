namespace ChromeExtensionCleaner
{
    partial class Form1
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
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
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            button1 = new Button();
            extensionListBox = new CheckedListBox();
            button2 = new Button();
            SuspendLayout();
            // 
            // button1
            // 
            button1.Location = new Point(12, 37);
            button1.Name = "button1";
            button1.Size = new Size(239, 23);
            button1.TabIndex = 0;
            button1.Text = "&Load all Chrome extensions";
            button1.UseVisualStyleBackColor = true;
            button1.Click += button1_Click;
            // 
            // extensionListBox
            // 
            extensionListBox.FormattingEnabled = true;
            extensionListBox.Location = new Point(12, 78);
            extensionListBox.Name = "extensionListBox";
            extensionListBox.Size = new Size(776, 310);
            extensionListBox.TabIndex = 1;
            // 
            // button2
            // 
            button2.Location = new Point(562, 415);
            button2.Name = "button2";
            button2.Size = new Size(226, 23);
            button2.TabIndex = 2;
            button2.Text = "&Remove selected items";
            button2.UseVisualStyleBackColor = true;
            button2.Click += button2_Click;
            // 
            // Form1
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(800, 450);
            Controls.Add(button2);
            Controls.Add(extensionListBox);
            Controls.Add(button1);
            Font = new Font("Segoe UI", 9F);
            Name = "Form1";
            Text = "Clean Chrome Extensions";
            ResizeEnd += Form1_ResizeEnd;
            ResumeLayout(false);
        }

        #endregion

        private Button button1;
        private CheckedListBox extensionListBox;
        private Button button2;
    }
}
