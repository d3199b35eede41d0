/*
 * Two Windows Forms dialogs built on a WebServiceForm that sends query strings and raises
 * ResponseEvent with tabular replies, plus an exception type. BlogViewForm is such a form with a
 * New Post button that opens a BlogForm placed by the owning BaseGuiForm. CloudConnectionForm
 * creates its own minimized WebServiceForm when shown, subscribes to its replies and sends "GET
 * /systems". It lists the returned systems with search filtering and column sorting. Choosing one
 * sends "GET /systems/<name>", merges each returned row into the SqlCeWrapper store, and closes
 * the dialog with DialogResult.OK so the caller can read SystemID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

namespace BaseGui {
  /// <summary>
  /// Adds no members beyond the three usual exception constructors, each passing its message and
  /// inner exception to Exception.
  /// </summary>
  public class TxControlException : Exception {
    public TxControlException() { }
    public TxControlException( string message ) : base( message ) { }
    public TxControlException( string message, Exception inner ) : base( message, inner ) { }
  }
  /// <summary>
  /// Web service view with a New Post button placed above the inherited browser control.
  /// </summary>
  public class BlogViewForm : WebServiceForm {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button btnNewBlogEntry;

    public BlogViewForm( BaseGuiForm baseGuiForm ) {
      this.InitializeComponent();
      // The inherited baseGuiForm field is what the New Post handler uses to place each new
      // editor.
      this.baseGuiForm = baseGuiForm;
      // Runs after InitializeComponent, because the button's bounds are only set there. With Top
      // 12 and height 23, the browser loses 23 pixels of height.
      webBrowser.Height -= btnNewBlogEntry.Bottom - btnNewBlogEntry.Top;
      // Continuing that example, the button's Bottom is 35, so the browser starts at 35 + 12 = 47.
      webBrowser.Top = btnNewBlogEntry.Bottom + btnNewBlogEntry.Top;
    }
    /// <summary>
    /// Each click opens a separate BlogForm in the same MDI parent with the same icon, then asks
    /// baseGuiForm to place it on the right.
    /// </summary>
    private void btnNewBlogEntry_Click( object sender, EventArgs e ) {
      BlogForm form = new BlogForm( baseGuiForm ) { MdiParent = this.MdiParent };
      form.Icon = this.Icon;
      form.Show();
      baseGuiForm.AddForm( form, BaseGuiForm.FormLocation.Right );
    }
    protected override void Dispose( bool disposing ) {
      if ( disposing && ( components != null ) ) {
        components.Dispose();
      }
      base.Dispose( disposing );
    }
    /// <summary>
    /// Narrows the inherited urlTextBox to make room for the button. SetChildIndex 0 brings both
    /// controls to the front of the z-order.
    /// </summary>
    private void InitializeComponent() {
      this.btnNewBlogEntry = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // urlTextBox
      this.urlTextBox.Size = new System.Drawing.Size(425, 20);
      // btnNewBlogEntry
      this.btnNewBlogEntry.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnNewBlogEntry.Location = new System.Drawing.Point(484, 12);
      this.btnNewBlogEntry.Name = "btnNewBlogEntry";
      this.btnNewBlogEntry.Size = new System.Drawing.Size(75, 23);
      this.btnNewBlogEntry.TabIndex = 1;
      this.btnNewBlogEntry.Text = "New Post";
      this.btnNewBlogEntry.UseVisualStyleBackColor = true;
      this.btnNewBlogEntry.Click += new System.EventHandler(this.btnNewBlogEntry_Click);
      // BlogViewForm
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.ClientSize = new System.Drawing.Size(571, 520);
      this.Controls.Add(this.btnNewBlogEntry);
      this.Name = "BlogViewForm";
      this.Controls.SetChildIndex(this.urlTextBox, 0);
      this.Controls.SetChildIndex(this.btnNewBlogEntry, 0);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
  }
  public class CloudConnectionForm : Form {
    /// <summary>
    /// Stays -1 until a system-data reply has been stored, so it is only meaningful after the
    /// dialog closes with OK.
    /// </summary>
    public int SystemID {
      get { return nSystemID; }
    }
    private int nSystemID = -1;
    private SqlCeWrapper sqlCe;
    private WebServiceForm webServiceForm;
    /// <summary>
    /// The delegate instance is kept so that FormClosing can unsubscribe exactly the handler that
    /// was added.
    /// </summary>
    private WebServiceForm.ResponseDelegate webServiceForm_ResponseEvent;
    /// <summary>
    /// Master list, cleared and rebuilt on every systems reply. FillListView filters and sorts a
    /// view of it and never changes it.
    /// </summary>
    private List<ProductEntry> systems = new List<ProductEntry>();
    /// <summary>
    /// Together with nSortCol this starts the list on column 2 (last synced), newest first.
    /// </summary>
    private bool bSortForward = false;
    private int nSortCol = 2;
    /// <summary>
    /// Set by a double-click or OK, and also used to recognise the matching data reply by its query
    /// text.
    /// </summary>
    private ProductEntry selectedSystem = null;

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ListView listView;
    private System.Windows.Forms.Button btnOK;
    private System.Windows.Forms.Button btnRefresh;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.ColumnHeader colProduct;
    private System.Windows.Forms.ColumnHeader colName;
    private System.Windows.Forms.ColumnHeader colLastSynced;
    private DraveLia.SpinnerControl spinner;
    private System.Windows.Forms.Label lblSystems;
    private System.Windows.Forms.Label lblSearch;
    private System.Windows.Forms.TextBox txtSearch;

    public CloudConnectionForm( SqlCeWrapper sqlCe ) {
      this.InitializeComponent();
      this.sqlCe = sqlCe;
    }
    /// <summary>
    /// The helper form is created here rather than in the constructor, offset 20 pixels and
    /// minimized. The handler is attached before the first query so its reply reaches
    /// webServiceForm_Response.
    /// </summary>
    private void CloudConnectionForm_Shown( object sender, EventArgs e ) {
      webServiceForm = new WebServiceForm( this.Font ) {
        StartPosition = FormStartPosition.Manual,
        Location = new Point( this.Left + 20, this.Top + 20 ),
        WindowState = FormWindowState.Minimized,
        Icon = this.Icon }
      ;
      webServiceForm.Show();
      webServiceForm_ResponseEvent = new WebServiceForm.ResponseDelegate( webServiceForm_Response );
      webServiceForm.ResponseEvent += webServiceForm_ResponseEvent;
      GetSystemsList();
    }
    private void btnRefresh_Click( object sender, EventArgs e ) {
      GetSystemsList();
    }
    private void btnCancel_Click( object sender, EventArgs e ) {
      this.Close();
    }
    private void txtSearch_TextChanged( object sender, EventArgs e ) {
      FillListView();
    }
    /// <summary>
    /// The OK button is also wired to listView_DoubleClick, so both routes share the selection
    /// logic.
    /// </summary>
    private void listView_MouseDoubleClick( object sender, MouseEventArgs e ) {
      listView_DoubleClick( sender, e );
    }
    /// <summary>
    /// Only the first selected row counts. It is mapped back to an entry by matching product
    /// description and display name text, so with duplicate rows the first matching entry wins.
    /// </summary>
    private void listView_DoubleClick( object sender, EventArgs e ) {
      switch ( listView.SelectedItems.Count ) {
        case 0:
          MessageBox.Show( this, "No System Selected!", "System Selection Required", MessageBoxButtons.OK, MessageBoxIcon.Information );
          break;
        default:
          string sProduct = listView.SelectedItems[ 0 ].Text;
          string sName = listView.SelectedItems[ 0 ].SubItems[ 1 ].Text;
          foreach ( ProductEntry system in systems ) {
            if ( system.ProductDescription == sProduct && system.DisplayName == sName ) {
              selectedSystem = system;
              break;
            }
          }
          if ( selectedSystem != null ) {
            spinner.Visible = true;
            btnRefresh.Enabled = false;
            btnOK.Enabled = false;
            // The reply is recognised by comparing its query against this same string, so the two
            // must stay identical.
            webServiceForm.SendQuery( "GET /systems/" + selectedSystem.SystemName );
          }
          break;
      }
    }
    /// <summary>
    /// Clicking the current column toggles direction, while a new column always starts ascending.
    /// For example, column 2 descending becomes ascending on a second click, and a click on column
    /// 0 then sorts it ascending.
    /// </summary>
    private void listView_ColumnClick( object sender, ColumnClickEventArgs e ) {
      bSortForward = nSortCol == e.Column ? !bSortForward : true;
      nSortCol = e.Column;
      FillListView();
    }
    /// <summary>
    /// Only Refresh is disabled here. The response handler re-enables it and hides the spinner for
    /// any non-null reply.
    /// </summary>
    private void GetSystemsList() {
      spinner.Visible = true;
      btnRefresh.Enabled = false;
      webServiceForm.SendQuery( "GET /systems" );
    }
    /// <summary>
    /// Replies are told apart by query text and column count. An error reply has "ERROR" in its
    /// first cell and the message in its second. A reply with no rows, fewer than two columns, or
    /// an unknown shape changes nothing but the spinner and Refresh.
    /// </summary>
    private void webServiceForm_Response( WebServiceForm.Response response ) {
      if ( response != null ) {
        if ( response.rows > 0 && response.columns >= 2 ) {
          if ( response.data[ 0, 0 ] == "ERROR" ) {
            MessageBox.Show( this, "An error has occurred:\n" + response.data[ 0, 1 ], "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop );
          } else {
            if ( response.rows > 0 ) {
              if ( response.query == "GET /systems" && response.columns == 4 ) {
                // got systems list
                systems.Clear();
                // This is the highest numeric value defined in Products. A parsed ID above it, or
                // text that does not parse, becomes Products.Null. For example, with a maximum of
                // 5, "7" maps to Null and "3" is cast directly.
                int nLastProductID = ( from p in Enum.GetValues( typeof( SqlCeWrapper.Products ) ).Cast<int>() select p ).Max();
                for ( int i = 0; i < response.rows; i++ ) {
                  ProductEntry system = new ProductEntry();
                  system.SystemName = response.data[ i, 0 ];
                  int nProductID;
                  if ( int.TryParse( response.data[ i, 1 ], out nProductID ) ) {
                    if ( nProductID <= nLastProductID ) {
                      system.Product = (SqlCeWrapper.Products)nProductID;
                    } else {
                      system.Product = SqlCeWrapper.Products.Null;
                    }
                  } else {
                    system.Product = SqlCeWrapper.Products.Null;
                  }
                  system.ProductDescription = sqlCe.GetProductDescription( system.Product );
                  system.DisplayName = response.data[ i, 2 ];
                  // A trailing " UTC" is removed (four characters) before invariant-culture
                  // parsing. The Kind is then marked Utc only if Parse left it Unspecified.
                  string s = response.data[ i, 3 ];  // "yyyy-MM-dd HH:mm:ss"
                  bool bUtc;
                  if ( s.EndsWith( " UTC" ) ) {
                    bUtc = true;
                    s = s.Substring( 0, s.Length - 4 );
                  } else {
                    bUtc = false;
                  }
                  system.LastSynced = DateTime.Parse( s, System.Globalization.DateTimeFormatInfo.InvariantInfo );
                  if ( bUtc && system.LastSynced.Kind == DateTimeKind.Unspecified ) {
                    system.LastSynced = new DateTime( system.LastSynced.Ticks, DateTimeKind.Utc );
                  }
                  systems.Add( system );
                }
                FillListView();
                // Column widths are refitted after each refill because display names vary in
                // length.
                listView.AutoResizeColumns( ColumnHeaderAutoResizeStyle.ColumnContent );
              } else if ( selectedSystem != null && response.query == "GET /systems/" + selectedSystem.SystemName && response.columns == 3 ) {
                // got system data
                nSystemID = sqlCe.GetSystem( selectedSystem.Product, selectedSystem.DisplayName );
                // nSystemID, set just above from the chosen product and display name, keys every
                // write in this loop.
                for ( int i = 0; i < response.rows; i++ ) {
                  string sDescription = response.data[ i, 0 ];
                  int nDescriptionID = sqlCe.GetParamID( selectedSystem.Product, sDescription );
                  // An unknown description is registered and looked up again. If it is still -1,
                  // the row is skipped at the check below.
                  if ( nDescriptionID == -1 ) {
                    sqlCe.SaveParam( selectedSystem.Product, sDescription, "", 1, true );
                    nDescriptionID = sqlCe.GetParamID( selectedSystem.Product, sDescription );
                  }
                  string sValue = response.data[ i, 1 ];
                  float fValue;
                  // A failed parse leaves fValue at 0 and routes the value to the string path.
                  bool bValueIsNumber = float.TryParse( sValue, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out fValue );
                  string sTimeStamp = response.data[ i, 2 ];
                  bool bUtc;
                  if ( sTimeStamp.EndsWith( " UTC" ) ) {
                    bUtc = true;
                    sTimeStamp = sTimeStamp.Substring( 0, sTimeStamp.Length - 4 );
                  } else {
                    bUtc = false;
                  }
                  DateTime dt = DateTime.Parse( sTimeStamp, System.Globalization.DateTimeFormatInfo.InvariantInfo );
                  if ( bUtc && dt.Kind == DateTimeKind.Unspecified ) {
                    dt = new DateTime( dt.Ticks, DateTimeKind.Utc );
                  }
                  if ( nDescriptionID != -1 ) {
                    // else this description not supported in this release
                    SqlCeWrapper.LatestData currentData = sqlCe.GetLatestData( nSystemID, nDescriptionID );
                    // Data is written only for a new record, a different timestamp, or a changed
                    // numeric or text value, so replaying the same reply adds nothing.
                    if ( currentData == null || // is it a new data record
                          dt != currentData.lastTimeStamp ||  // does the data record have a different time stamp 
                          ( // or does the data record
                            bValueIsNumber && fValue != currentData.data || // have a different numberical value
                            !bValueIsNumber && sValue != sqlCe.GetString( currentData.dataTextID )  // or a different string value
                          )
                      ) {
                      DateTime azureLastTimeStamp;
                      float fAzureLastNum;
                      int nAzureLastTextID;
                      // The stored sync time only moves forward: it is set when none exists or
                      // when this row is later. Numeric values pass text ID -1.
                      if ( !sqlCe.GetAzureSyncTime( nSystemID, nDescriptionID, out azureLastTimeStamp, out fAzureLastNum, out nAzureLastTextID ) || dt > azureLastTimeStamp ) {
                        int nTextID = bValueIsNumber ? -1 : sqlCe.GetStringID( sValue );
                        sqlCe.SetAzureSyncTime( nSystemID, nDescriptionID, dt, fValue, nTextID );
                      }
                      if ( bValueIsNumber ) {
                        sqlCe.WriteData( nSystemID, nDescriptionID, dt, fValue );
                      } else {
                        sqlCe.WriteData( nSystemID, nDescriptionID, dt, sValue );
                      }
                    }
                  }
                }
                // All rows are processed before the dialog closes with OK, so SystemID is final by
                // then.
                spinner.Visible = false;
                this.DialogResult = DialogResult.OK;
                this.Close();
              }
            }
          }
        }
        // Runs for every non-null reply, including errors and ignored shapes.
        spinner.Visible = false;
        btnRefresh.Enabled = true;
      }
    }
    /// <summary>
    /// The search text is lower-cased and split on single spaces, and every term must occur in the
    /// display name or product description. For example, "pump 12" keeps an entry named "Unit 12"
    /// whose description contains "pump". A double space yields an empty term, which matches
    /// everything.
    /// </summary>
    private void FillListView() {
      listView.BeginUpdate();
      List<ProductEntry> data = null;
      if ( txtSearch.Text != "" ) {
        string[] terms = txtSearch.Text.ToLower().Split( ' ' );
        data = ( from system in systems  // filter results
                where terms.All( t => system.DisplayName.ToLower().Contains( t ) || system.ProductDescription.ToLower().Contains( t ) )
                select system ).ToList();
      } else {
        data = systems;
      }
      List<ProductEntry> sorted;
      // An unexpected column index leaves the filtered order unchanged.
      if ( bSortForward ) {  // now sort it
        switch ( nSortCol ) {
          case 0: sorted = data.OrderBy( system => system.ProductDescription ).ToList(); break;
          case 1: sorted = data.OrderBy( system => system.DisplayName ).ToList(); break;
          case 2: sorted = data.OrderBy( system => system.LastSynced ).ToList(); break;
          default: sorted = data; break;
        }
      } else {
        switch ( nSortCol ) {
          case 0: sorted = data.OrderByDescending( system => system.ProductDescription ).ToList(); break;
          case 1: sorted = data.OrderByDescending( system => system.DisplayName ).ToList(); break;
          case 2: sorted = data.OrderByDescending( system => system.LastSynced ).ToList(); break;
          default: sorted = data; break;
        }
      }
      ListViewItem[] items = new ListViewItem[ sorted.Count ];
      int i = 0;
      foreach ( ProductEntry system in sorted ) {
        string[] subItems = new string[] { 
              system.ProductDescription, system.DisplayName, system.LastSynced.ToLocalTime().ToString()
            };
        items[ i++ ] = new ListViewItem( subItems );
      }
      listView.Items.Clear();
      // A single remaining match is preselected so OK works without clicking the row first.
      if ( items.Length == 1 ) {
        items[ 0 ].Selected = true;
      }
      listView.Items.AddRange( items );
      listView.EndUpdate();
      lblSystems.Text = "Current Systems: " + listView.Items.Count;
    }
    /// <summary>
    /// Detaches the handler before closing the helper form, so no reply is delivered to a closing
    /// dialog.
    /// </summary>
    private void CloudConnectionForm_FormClosing( object sender, FormClosingEventArgs e ) {
      webServiceForm.ResponseEvent -= webServiceForm_ResponseEvent;
      webServiceForm.Close();
    }
    protected override void Dispose( bool disposing ) {
      if ( disposing && ( components != null ) ) {
        components.Dispose();
      }
      base.Dispose( disposing );
    }
    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CloudConnectionForm));
      this.listView = new System.Windows.Forms.ListView();
      this.colProduct = new System.Windows.Forms.ColumnHeader();
      this.colName = new System.Windows.Forms.ColumnHeader();
      this.colLastSynced = new System.Windows.Forms.ColumnHeader();
      this.btnOK = new System.Windows.Forms.Button();
      this.btnRefresh = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.spinner = new DraveLia.SpinnerControl();
      this.lblSystems = new System.Windows.Forms.Label();
      this.lblSearch = new System.Windows.Forms.Label();
      this.txtSearch = new System.Windows.Forms.TextBox();
      ((System.ComponentModel.ISupportInitialize)(this.spinner)).BeginInit();
      this.SuspendLayout();
      // listView
      this.listView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colProduct,
            this.colName,
            this.colLastSynced});
      this.listView.FullRowSelect = true;
      this.listView.GridLines = true;
      this.listView.HideSelection = false;
      this.listView.Location = new System.Drawing.Point(12, 38);
      this.listView.MultiSelect = false;
      this.listView.Name = StringLookup.dgf(68956);
      this.listView.Size = new System.Drawing.Size(354, 174);
      this.listView.TabIndex = 0;
      this.listView.UseCompatibleStateImageBehavior = false;
      this.listView.View = System.Windows.Forms.View.Details;
      this.listView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView_ColumnClick);
      this.listView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listView_MouseDoubleClick);
      // colProduct
      this.colProduct.Text = StringLookup.dgf(69285);
      // colName
      this.colName.Text = StringLookup.dgf(69293);
      // colLastSynced
      this.colLastSynced.Text = StringLookup.dgf(69299);
      this.colLastSynced.Width = 61;
      // btnOK
      this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnOK.Location = new System.Drawing.Point(90, 222);
      this.btnOK.Name = StringLookup.dgf(69255);
      this.btnOK.Size = new System.Drawing.Size(75, 23);
      this.btnOK.TabIndex = 1;
      this.btnOK.Text = StringLookup.dgf(69258);
      this.btnOK.UseVisualStyleBackColor = true;
      this.btnOK.Click += new System.EventHandler(this.listView_DoubleClick);
      // btnRefresh
      this.btnRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnRefresh.Location = new System.Drawing.Point(171, 222);
      this.btnRefresh.Name = StringLookup.dgf(69271);
      this.btnRefresh.Size = new System.Drawing.Size(75, 23);
      this.btnRefresh.TabIndex = 1;
      this.btnRefresh.Text = StringLookup.dgf(69349);
      this.btnRefresh.UseVisualStyleBackColor = true;
      this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
      // btnCancel
      this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnCancel.Location = new System.Drawing.Point(252, 222);
      this.btnCancel.Name = StringLookup.dgf(69357);
      this.btnCancel.Size = new System.Drawing.Size(75, 23);
      this.btnCancel.TabIndex = 1;
      this.btnCancel.Text = StringLookup.dgf(69362);
      this.btnCancel.UseVisualStyleBackColor = true;
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      // spinner
      this.spinner.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.spinner.Image = ((System.Drawing.Image)(resources.GetObject(StringLookup.dgf(69369))));
      this.spinner.Location = new System.Drawing.Point(333, 218);
      this.spinner.Name = StringLookup.dgf(69334);
      this.spinner.Size = new System.Drawing.Size(32, 32);
      this.spinner.TabIndex = 13;
      this.spinner.TabStop = false;
      // lblSystems
      this.lblSystems.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lblSystems.AutoSize = true;
      this.lblSystems.Location = new System.Drawing.Point(12, 227);
      this.lblSystems.Name = StringLookup.dgf(69157);
      this.lblSystems.Size = new System.Drawing.Size(52, 13);
      this.lblSystems.TabIndex = 14;
      this.lblSystems.Text = StringLookup.dgf(69167);
      // lblSearch
      this.lblSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.lblSearch.AutoSize = true;
      this.lblSearch.Location = new System.Drawing.Point(218, 15);
      this.lblSearch.Name = StringLookup.dgf(69168);
      this.lblSearch.Size = new System.Drawing.Size(41, 13);
      this.lblSearch.TabIndex = 14;
      this.lblSearch.Text = StringLookup.dgf(69183);
      // txtSearch
      this.txtSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.txtSearch.Location = new System.Drawing.Point(265, 12);
      this.txtSearch.Name = StringLookup.dgf(69126);
      this.txtSearch.Size = new System.Drawing.Size(100, 20);
      this.txtSearch.TabIndex = 15;
      this.txtSearch.TextChanged += new System.EventHandler(this.txtSearch_TextChanged);
      // CloudConnectionForm
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(377, 262);
      this.Controls.Add(this.txtSearch);
      this.Controls.Add(this.lblSearch);
      this.Controls.Add(this.lblSystems);
      this.Controls.Add(this.spinner);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnRefresh);
      this.Controls.Add(this.btnOK);
      this.Controls.Add(this.listView);
      this.MinimumSize = new System.Drawing.Size(393, 300);
      this.Name = StringLookup.dgf(69140);
      this.Text = StringLookup.dgf(69216);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CloudConnectionForm_FormClosing);
      this.Shown += new System.EventHandler(this.CloudConnectionForm_Shown);
      ((System.ComponentModel.ISupportInitialize)(this.spinner)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    /// <summary>
    /// One row of the systems reply: server name, product mapped from its ID, local product
    /// description, display name and last sync time.
    /// </summary>
    private class ProductEntry {
      public string SystemName;
      public SqlCeWrapper.Products Product;
      public string ProductDescription;
      public string DisplayName;
      public DateTime LastSynced;
    }
  }
}
