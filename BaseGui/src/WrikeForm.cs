/*
 * Shows a docked web browser that opens a page chosen for a product, then fills parts of that page
 * with simulated keystrokes. On Load, the types XML file under the given path is refreshed with
 * Http.Get where possible and then parsed. The product's enum name is mapped through a "products"
 * alias list to a key, and the "urls" element with that name supplies the page URL and a
 * "subjects" count. When the page finishes loading, the description is typed into one field, the
 * count drives arrow presses in another, and focus ends on a third. If no URL is found or the file
 * cannot be read, an error box is shown and the form closes.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

using BaseGui.Properties;
using DraveLia;
using static BaseGui.SqlCeWrapper;

namespace BaseGui
{
    #region Wrike

    public class WrikeForm : Form
    {
        /// <summary>
        /// Set once the type field has received its arrow presses. Until then, every
        /// DocumentCompleted event scans the page again, and it types the description again if the
        /// Environment label is found again.
        /// </summary>
        private bool _subjectEntered = false;
        private Products _product;
        private string _desc;
        private string _path;
        IContainer components = null;
        private WebBrowser _wikeBrowser;
        /// <summary>
        /// Number of {DOWN} presses sent to the type field. It stays -1 (no presses) when the
        /// matched URL entry has no subjects attribute, and becomes 0 if that attribute is not an
        /// integer, since int.TryParse writes 0 on failure.
        /// </summary>
        private int _nsSubTypes = -1;

        /// <summary>
        /// productID is matched by its enum name, description is typed into the page, and path is
        /// the prefix put in front of the types file name.
        /// </summary>
        public WrikeForm(Products productID, string description, string path)
        {
            InitializeComponent();
            _product = productID;
            _desc = description;
            _path = path;
        }

        private void GenericWebForm_Load(object sender, EventArgs e)
        {
            XmlDocument _allWrikeTypes = new XmlDocument();
            try
            {
                // A WebException from the download is ignored, so Load goes on with whatever copy
                // of the file already exists at that path.
                Http.Get(Constants.wrikeTypesURL, _path + Constants.wrikeTypesFile, false);
            }
            catch (System.Net.WebException) { }
            try
            {
                _allWrikeTypes.Load(_path + Constants.wrikeTypesFile);
                string key;
                // key starts as the enum name and may be replaced by a prod name below. Because
                // children are walked in document order, the alias mapping affects the urls lookup
                // only when "products" comes before "urls".
                key = _product.ToString();
                var link = "";
                foreach (XmlNode _nsType1 in _allWrikeTypes.ChildNodes)
                {
                    switch (_nsType1.Name)
                    {
                        case Constants.NamespaceXML:
                            foreach (XmlNode _ns1 in _nsType1.ChildNodes)
                            {
                                switch (_ns1.Name)
                                {
                                    case "products":
                                        foreach (XmlNode _nsProd in _ns1.ChildNodes)
                                        {
                                            // A "prod" node without the alias attribute throws
                                            // NullReferenceException here, which the handler
                                            // below reports as a communication failure.
                                            if (_nsProd.Name == "prod" && _nsProd.Attributes[Constants.alias].Value == key)
                                            {
                                                key = _nsProd.Attributes[Constants.name].Value; ;
                                                break;
                                            }
                                        }
                                        break;
                                    case "urls":
                                        foreach (XmlNode _urlNode in _ns1.ChildNodes)
                                        {
                                            // Entries are matched by element name, not by an
                                            // attribute; if several elements match, the URL and
                                            // subjects values read last win.
                                            if (_urlNode.Name == key)
                                            {
                                                foreach (XmlAttribute attName in _urlNode.Attributes)
                                                {
                                                    switch (attName.Name)
                                                    {
                                                        case "subjects":
                                                            int.TryParse(attName.Value, out _nsSubTypes);
                                                            break;
                                                        case "URL":
                                                            link = attName.Value;
                                                            break;
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
                // An empty link means no urls entry matched the key, or the matching entry had no
                // URL attribute.
                if (link != "")
                    _wikeBrowser.Navigate(link);
                else
                {
                    MessageBox.Show(this, Constants.cMsgUnableToCommunicate, Constants.cTitleError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Close();
                }
            }
            catch (Exception ex)
            {
                // Only a missing or unreadable file, malformed XML or a missing attribute leads to
                // the error box; any other exception propagates out of Load.
                if (!(ex is System.IO.IOException || ex is XmlException || ex is NullReferenceException))
                    throw;
                MessageBox.Show(this, Constants.cMsgUnableToCommunicate, Constants.cTitleError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
            }
        }

        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Scans Document.All in order with three flags. After an element whose InnerText is
            // exactly "placeholder", "Type" or "Environment" is seen, the next element in that
            // order is the one acted on, whatever its own text. For example, a "Type" label
            // followed by a select element makes that select take focus and the arrow presses.
            if (!_subjectEntered)
            {
                bool foundProblem = false;
                bool foundEnvironment = false;
                bool foundType = false;
                HtmlElement fillSubject = null;
                // Counted by splitting on single spaces, so "fix login page" gives 3. Runs of
                // spaces add empty entries, so "a  b" also gives 3.
                int words = _desc.Split(new string[] { " " }, StringSplitOptions.None).Length;
                foreach (HtmlElement element in _wikeBrowser.Document.All)
                {
                    if (!foundProblem)
                    {
                        if (element.InnerText != null && element.InnerText == "placeholder")
                        {
                            foundProblem = true;
                        }
                    }
                    else
                    {
                        fillSubject = element;
                        foundProblem = false;
                    }
                    if (!foundType)
                    {
                        if (element.InnerText != null && element.InnerText == "Type")
                        {
                            foundType = true;
                        }
                    }
                    else
                    {
                        // Marks the page as handled before the keys are sent; SendWait blocks
                        // until the keystrokes are processed.
                        _subjectEntered = true;
                        element.Focus();
                        for (int i = 0; i < _nsSubTypes; i++)
                            SendKeys.SendWait("{DOWN}");
                        foundType = false;
                    }
                    if (!foundEnvironment)
                    {
                        if (element.InnerText != null && element.InnerText == "Environment")
                        {
                            foundEnvironment = true;
                        }
                    }
                    else
                    {
                        element.Focus();
                        // Characters that SendKeys treats as special are wrapped in braces so they
                        // are typed literally, e.g. "50% (est)" becomes "50{%} {(}est{)}".
                        SendKeys.SendWait(Regex.Replace(_desc, @"[+^%~(){}\[\]]", "{$0}"));
                        // Selects the typed words by sending Shift+Ctrl+Left once per word, e.g.
                        // "+^({LEFT 4})", right after the description text.
                        SendKeys.SendWait(string.Format("+^({{LEFT {0}}})", words.ToString()));
                        foundEnvironment = false;
                    }
                }
                // Focus moves to the element after "placeholder" only when the type field was also
                // found in this pass.
                if (_subjectEntered)
                {
                    if (fillSubject != null)
                        fillSubject.Focus();
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit Dispose, not from a
            // finalizer.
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
            this._wikeBrowser = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // wikeBrowser
            // 
            this._wikeBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this._wikeBrowser.Location = new System.Drawing.Point(0, 0);
            this._wikeBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this._wikeBrowser.Name = "_wikeBrowser";
            this._wikeBrowser.Size = new System.Drawing.Size(684, 862);
            this._wikeBrowser.TabIndex = 0;
            this._wikeBrowser.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser1_DocumentCompleted);
            // 
            // WrikeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(684, 862);
            this.Controls.Add(this._wikeBrowser);
            this.Name = "WrikeForm";
            this.Text = "Report New Issue";
            this.Load += new System.EventHandler(this.GenericWebForm_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }

    #endregion Wrike
}
