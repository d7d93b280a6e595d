/*
 * A read-only help window. The constructor calls InitializeComponent, which builds one rich text
 * box and subscribes the Load handler. When the form loads, that handler fills the box with fixed
 * usage text about setting up and operating the dispenser driver.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace IDD_DISTRIB
{
    public class FormHelp : Form
    {
        /// <summary>
        /// Dispose releases this container only when it is non-null. The rich text box is released
        /// through the form's Controls collection by base.Dispose.
        /// </summary>
        private IContainer components;
        private RichTextBox richTextBox1;

        public FormHelp()
        {
            // This must run first: it creates the text box and wires FormHelp_Load, so the help
            // text appears only after this call.
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            // When disposing is false the call comes from the finalizer, and managed members must
            // not be touched.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Fixed layout: the box at (12,16), sized 398x351, leaves 18 pixels right and 12 below
        /// inside the 428x379 client area. AutoScaleMode.Font rescales these sizes against the 6x13
        /// base font.
        /// </summary>
        private void InitializeComponent()
        {
            this.richTextBox1 = new RichTextBox();
            this.SuspendLayout();
            // 
            // richTextBox1
            // 
            this.richTextBox1.Location = new Point(12, 16);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.ScrollBars = RichTextBoxScrollBars.Vertical;
            this.richTextBox1.Size = new Size(398, 351);
            this.richTextBox1.TabIndex = 0;
            this.richTextBox1.Text = "";
            // 
            // FormHelp
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(428, 379);
            this.Controls.Add(this.richTextBox1);
            this.Name = "FormHelp";
            this.Text = "FormHelp";
            this.Load += new EventHandler(this.FormHelp_Load);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The text is rewritten on each load and replaces any earlier contents.
        /// </summary>
        private void FormHelp_Load(object sender, EventArgs e)
        {
            // Lines end in CRLF, and empty lines separate the sections.
            richTextBox1.Text = "UDCP_IDD Help\r\n" +
                                "\r\n" +
                                "New installation Special Advice :\r\n" +
                                "\r\n" +
                                "After a new installation of IDD driver, you must 'Validate' the IDD file using IDDTest.NET. \r\n" +
                                "Otherwise, every call to IDD driver will result in 'Exception error' from the application.\r\n" +
                                "Please use IDDTest.NET button to start this tool from UDCP_IDD user interface. Then select IDD file. Initialize and Shutdown.\r\n" +
                                "Note : this could be a good time to register your new IDD licence.\r\n" +
                                "\r\n" +
                                "UDCP_IDD Settings :\r\n" +
                                "\r\n" +
                                "IDD Configuration filename : use the right button (label with 3 dots) to select IDD file from folders.\r\n" +
                                "\r\n" +
                                "Dispensed amount feedback : set combination of metric unit and fraction to calculate amount of colorant.\r\n" +
                                "Shot size is calulated according to settings. Use the same settings for calling application.\r\n" +
                                "\r\n" +
                                "Colorant Mapping : input a map or a map code to select mapping function (map format CODE1=NAME1;CODE2=NAME2...)\r\n" +
                                "This must be used when colorant code in IDD file and database are different.\r\n" +
                                "Just leave this place empty otherwise.\r\n" +
                                "\r\n" +
                                "Smart purge : Use smart purge for 'full purge calling' instead of purging every colorants.\r\n" +
                                "\r\n" +
                                "Test button :\r\n" +
                                "\r\n" +
                                "Start : launch IDD.\r\n" +
                                "\r\n" +
                                "Config Editor : Launch IDD configuration when dispenser is initialized. Good place to refill all canisters...\r\n" +
                                "\r\n" +
                                "Shutdown : shutdown IDD driver.\r\n";
        }
    }
}
