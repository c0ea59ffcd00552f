/*
 * Shows a dialog that picks a signing certificate, either from a file with its password or from a
 * system certificate store, and adds a digital signature to an existing PDF. ShowForSigning is the
 * entry point: it checks a feature gate and that the file exists, then either shows the form or
 * runs the OK handler directly without showing it. The constructor fills the controls from the
 * PdfSigning settings and fills the combo box from the store, and the combo indices follow the
 * store's certificate order. The OK handler signs a temporary copy and replaces the original PDF
 * only after signing succeeds. The closing handler enforces obligatory signing and stores the
 * chosen entry text.
 */
using DevComponents.DotNetBar;
using FastReport;
using FastReport.TorlevikMod;
using TorlevikApi;
using TorlevikUi;
using TorlevikUi._BaseClasses;
using SBCustomCertStorage;
using SBPDF;
using SBPDFSecurity;
using SBWinCertStorage;
using SBX509;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace App.Export.Excel
{
	internal class CertificateSelectionForm : BaseForm
	{
		/// <summary>
		/// Loaded by LoadCertificates; entry i of the combo box describes certificate i of this
		/// storage, which OkButton_Click relies on.
		/// </summary>
		private TElWinCertStorage certStorage;

		/// <summary>
		/// The PDF to sign. It is overwritten by the signed copy on success, or deleted when an
		/// obligatory signature is refused.
		/// </summary>
		private string pdfFilePath;

		/// <summary>
		/// Signing settings; may be null, in which case the form keeps its designer defaults.
		/// </summary>
		private PdfSigning pdfSigning;

		private IContainer components;

		private BindableTextBoxFile certificateFileTextBox;

		private BindableTextBox passwordTextBox;

		private RadioButton fromFileRadioButton;

		private RadioButton fromStoreRadioButton;

		private TorlevikLabelX passwordLabel;

		private BindableComboBox certificateComboBox;

		internal ButtonX cancelButton;

		private ButtonX okButton;

		/// <summary>
		/// When unchecked, the signature is added as invisible.
		/// </summary>
		public CheckBoxXReadOnly SignatureVisibleCheckBox;

		public CertificateSelectionForm(string filePath, PdfSigning signing)
		{
			pdfFilePath = filePath;
			pdfSigning = signing;
			InitializeComponent();
			base.Text = _Divers.Iif_langue(Globals.Langue, StringLookup.Get(256046), StringLookup.Get(256065), StringLookup.Get(256046)) + StringLookup.Get(4661) + Api.JustFName(filePath);
			// The license key and both PDF security initializers run before the storage is created
			// and before any document is opened.
			SBUtils.__Global.SetLicenseKey(StringLookup.Get(256082));
			SBPDF.__Global.Initialize();
			SBPDFSecurity.__Global.Initialize();
			certStorage = new TElWinCertStorage();
			cancelButton.Text = Api.Iif_langue(Globals.Langue, 1);
			SignatureVisibleCheckBox.Text = _Divers.Iif_langue(Globals.Langue, StringLookup.Get(255982), StringLookup.Get(257108), StringLookup.Get(255982));
			// Copies the label colour so the radio buttons match the label's text colour.
			fromFileRadioButton.ForeColor = passwordLabel.ForeColor;
			fromFileRadioButton.Text = _Divers.Iif_langue(Globals.Langue, StringLookup.Get(255579), StringLookup.Get(257145), StringLookup.Get(257230));
			fromStoreRadioButton.ForeColor = passwordLabel.ForeColor;
			fromStoreRadioButton.Text = _Divers.Iif_langue(Globals.Langue, StringLookup.Get(255665), StringLookup.Get(257307), StringLookup.Get(257404));
			LoadCertificates();
			// The file and password are restored only for the file source, so store-based settings
			// leave both boxes empty.
			if (signing != null)
			{
				if (!signing.CertificateFromStore)
				{
					if (!string.IsNullOrEmpty(signing.CertificateFile))
					{
						certificateFileTextBox.Text = signing.CertificateFile;
					}
					if (!string.IsNullOrEmpty(signing.CertificateFilePassword))
					{
						passwordTextBox.Text = signing.CertificateFilePassword;
					}
				}
			}
			if (signing != null)
			{
				if (signing.CertificateFromStore)
				{
					fromStoreRadioButton.Checked = true;
				}
				SignatureVisibleCheckBox.Checked = signing.SignatureVisible;
			}
			// Called directly because setting Checked raises CheckedChanged only when the value
			// changes; this call syncs the enabled controls with the final choice.
			SourceRadioButton_CheckedChanged(null, null);
			base.ShowIcon = true;
		}

		private void LoadCertificates()
		{
			// The stored name is compared with each certificate's subject common name to preselect
			// the entry used last.
			string lastCertificateName = _Divers.ReadCurrentUserKey(StringLookup.Get(254037));
			int selectedIndex = -1;
			certificateComboBox.Items.Clear();
			// The storage is batched so the store list is reloaded once; finally ensures EndUpdate
			// runs even if Add throws.
			certStorage.SystemStores.BeginUpdate();
			try
			{
				certStorage.SystemStores.Clear();
				certStorage.SystemStores.Add(StringLookup.Get(254078));
			}
			finally
			{
				certStorage.SystemStores.EndUpdate();
			}
			// One item per certificate in storage order, so the item index doubles as the
			// certificate index; if several common names match, the last one is selected.
			for (int i = 0; i < certStorage.Count; i++)
			{
				TName subjectName = certStorage.get_Certificates(i).SubjectName;
				string itemText = subjectName.CommonName;
				if (!string.IsNullOrEmpty(certStorage.get_Certificates(i).SubjectName.Organization))
				{
					// Item text is the subject common name, then the organization and the issuer
					// common name when they are present, each joined with a looked-up separator.
					itemText += StringLookup.Get(246651) + certStorage.get_Certificates(i).SubjectName.Organization;
				}
				TName issuerName = certStorage.get_Certificates(i).IssuerName;
				if (!string.IsNullOrEmpty(issuerName.CommonName))
				{
					itemText += StringLookup.Get(29115) + certStorage.get_Certificates(i).IssuerName.CommonName + StringLookup.Get(4847);
				}
				certificateComboBox.Items.Add(itemText);
				if (certStorage.get_Certificates(i).SubjectName.CommonName == lastCertificateName)
				{
					selectedIndex = i;
				}
			}
			if (selectedIndex > -1)
			{
				certificateComboBox.SelectedIndex = selectedIndex;
			}
		}

		/// <summary>
		/// Shared by both radio buttons: only the inputs of the chosen source stay enabled.
		/// </summary>
		private void SourceRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			certificateFileTextBox.Enabled = fromFileRadioButton.Checked;
			passwordTextBox.Enabled = fromFileRadioButton.Checked;
			certificateComboBox.Enabled = fromStoreRadioButton.Checked;
		}

		private void OkButton_Click(object sender, EventArgs e)
		{
			// For the file source, both fields are trimmed and written back, and the file must
			// exist and the password must be non-empty. For the store source, an entry must be
			// selected. Any failure focuses the offending control and leaves the dialog open.
			if (fromFileRadioButton.Checked)
			{
				certificateFileTextBox.Text = certificateFileTextBox.Text.Trim();
				passwordTextBox.Text = passwordTextBox.Text.Trim();
				if (certificateFileTextBox.Text == "" || !Api.FileExists(certificateFileTextBox.Text))
				{
					_Divers.FocusError(certificateFileTextBox);
					return;
				}
				if (passwordTextBox.Text == "")
				{
					_Divers.FocusError(passwordTextBox);
					return;
				}
			}
			else if (certificateComboBox.SelectedIndex < 0)
			{
				_Divers.FocusError(certificateComboBox);
				return;
			}
			// Signing works on a temporary copy, so the original stays untouched until the
			// signature has been applied.
			string signedCopyPath = Api.TmpFilename(StringLookup.Get(68007));
			if (!Api.FileCopy(pdfFilePath, signedCopyPath))
			{
				return;
			}
			bool signed = false;
			try
			{
				// ReadWrite because the document is modified in the same stream it is read from.
				using (FileStream fileStream = new FileStream(signedCopyPath, FileMode.Open, FileAccess.ReadWrite))
				{
					TElPDFDocument document = new TElPDFDocument();
					document.OwnActivatedSecurityHandlers = true;
					TElPDFPublicKeySecurityHandler securityHandler = new TElPDFPublicKeySecurityHandler();
					document.Open(fileStream);
					TElX509Certificate certificate = null;
					try
					{
						// Encrypted PDFs are refused; the return still runs Close(false) and the
						// outer finally, which deletes the copy.
						if (document.Encrypted)
						{
							Dialogs.Stop(_Divers.Iif_langue(Globals.Langue, StringLookup.Get(254083), StringLookup.Get(254178), StringLookup.Get(254295)));
							return;
						}
						int index = document.AddSignature();
						TElPDFSignature signature = document.get_Signatures(index);
						// The handler's certificate storage and signature type are filled in
						// further down, before the document is closed.
						signature.Handler = securityHandler;
						signature.SigningTime = DateTime.Now.ToUniversalTime();
						signature.Reason = "";
						signature.Invisible = !SignatureVisibleCheckBox.Checked;
						string certificatePath;
						bool deleteCertificateCopy;
						if (fromFileRadioButton.Checked)
						{
							// When Api.IsPathForSqlFileView reports the path, the certificate is
							// first copied to a temporary file and read from there, and that copy
							// is deleted after loading.
							if (!Api.IsPathForSqlFileView(certificateFileTextBox.Text))
							{
								certificatePath = certificateFileTextBox.Text;
								deleteCertificateCopy = false;
							}
							else
							{
								certificatePath = Api.TmpFilename(StringLookup.Get(254398));
								if (!Api.FileCopy(certificateFileTextBox.Text, certificatePath))
								{
									Dialogs.Stop(_Divers.Iif_langue(Globals.Langue, StringLookup.Get(254405), StringLookup.Get(254460), StringLookup.Get(254533)));
									return;
								}
								deleteCertificateCopy = true;
							}
							certificate = new TElX509Certificate();
							using (FileStream certificateStream = new FileStream(certificatePath, FileMode.Open))
							{
								// Detection reads the stream, so the position is reset before
								// loading. Values 1, 2 and 3 choose the plain, PEM and PFX
								// loaders, and any other value stops with a message.
								int certificateFormat = TElX509Certificate.DetectCertFileFormat(certificateStream);
								certificateStream.Position = 0L;
								switch (certificateFormat)
								{
								case 1:
									certificate.LoadFromStream(certificateStream, 0);
									break;
								case 2:
									certificate.LoadFromStreamPEM(certificateStream, passwordTextBox.Text, 0);
									break;
								case 3:
									certificate.LoadFromStreamPFX(certificateStream, passwordTextBox.Text, 0);
									break;
								default:
									Dialogs.Stop(_Divers.Iif_langue(Globals.Langue, StringLookup.Get(254405), StringLookup.Get(254460), StringLookup.Get(254533)));
									return;
								}
							}
							if (deleteCertificateCopy)
							{
								Api.FileDelete(certificatePath);
							}
						}
						else
						{
							// Valid because the combo indices match the storage order built in
							// LoadCertificates.
							certificate = certStorage.get_Certificates(certificateComboBox.SelectedIndex);
						}
						// A fresh in-memory storage holding only the chosen certificate is given
						// to the handler.
						TElMemoryCertStorage memoryStorage = new TElMemoryCertStorage();
						memoryStorage.Clear();
						memoryStorage.Add(certificate, true);
						securityHandler.CertStorage = memoryStorage;
						securityHandler.SignatureType = TSBPDFPublicKeySignatureType.pstX509RSASHA1;
						securityHandler.CustomName = StringLookup.Get(254608);
						// Marks that setup finished, so Close below keeps the changes; any earlier
						// return or exception closes with false.
						signed = true;
					}
					finally
					{
						document.Close(signed);
					}
				}
			}
			catch (Exception ex)
			{
				// Exceptions from Close also land here. The message includes the inner exception's
				// message when there is one, and signed is reset so the copy is removed.
				Dialogs.Stop(ex.Message + (ex.InnerException != null ? StringLookup.Get(14796) + ex.InnerException.Message : ""));
				signed = false;
			}
			finally
			{
				// Also reached by the returns inside the try.
				if (!signed)
				{
					try
					{
						System.IO.File.Delete(signedCopyPath);
					}
					catch
					{
					}
				}
			}
			// On success the original is deleted and the signed copy moved into its place before
			// the dialog reports OK.
			if (!signed)
			{
				return;
			}
			Api.FileDelete(pdfFilePath);
			Api.FileMove(signedCopyPath, pdfFilePath);
			base.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// For an obligatory signature closed without OK, an answer of 1 cancels the close and
		/// keeps the dialog open; any other answer deletes the unsigned PDF. The selected entry
		/// text is saved on every close.
		/// </summary>
		private void Form_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (pdfSigning != null && pdfSigning.SignatureBehavior == SignatureBehaviorEnum.obligatory && base.DialogResult != DialogResult.OK)
			{
				if (Dialogs.Answer2Buttons(_Divers.Iif_langue(Globals.Langue, StringLookup.Get(254631), StringLookup.Get(254837), StringLookup.Get(255061)), _Divers.Iif_langue(Globals.Langue, StringLookup.Get(255293), StringLookup.Get(255304), StringLookup.Get(255337)), Api.Iif_langue(Globals.Langue, 1)) == 1)
				{
					e.Cancel = true;
				}
				else
				{
					Api.FileDelete(pdfFilePath);
				}
			}
			if (certificateComboBox.SelectedIndex > -1)
			{
				_Divers.WriteCurrentUserKey(StringLookup.Get(254037), certificateComboBox.Text);
			}
		}

		/// <summary>
		/// Returns true only when the PDF was signed. It returns false when the version or option
		/// gate fails or the file is missing.
		/// </summary>
		public static bool ShowForSigning(string filePath, PdfSigning signing)
		{
			if (Globals.TorlevikVersion < 850 || !Globals.TorlevikOptions.Contains(StringLookup.Get(246699)))
			{
				return false;
			}
			if (!Api.FileExists(filePath))
			{
				Dialogs.Stop(_Divers.Iif_langue(Globals.Langue, StringLookup.Get(255356), StringLookup.Get(255389), StringLookup.Get(255436)) + StringLookup.Get(4661) + filePath + StringLookup.Get(22223));
				return false;
			}
			using (CertificateSelectionForm form = new CertificateSelectionForm(filePath, signing))
			{
				// With a certificate file, a password and HideInterfaceIfFile set, the OK handler
				// runs without showing the form. Api.IsWeb is forced on for that call and restored
				// afterwards, and the result is read from DialogResult.
				if (signing != null && !string.IsNullOrEmpty(signing.CertificateFile) && !string.IsNullOrEmpty(signing.CertificateFilePassword) && signing.HideInterfaceIfFile)
				{
					Api.SetLastError("");
					bool isWeb = Api.IsWeb;
					Api.IsWeb = true;
					form.OkButton_Click(null, null);
					Api.IsWeb = isWeb;
				}
				else
				{
					form.ShowDialog(Globals.iw);
				}
				return form.DialogResult == DialogResult.OK;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. The file source starts checked, both radio buttons share one
		/// CheckedChanged handler, and the cancel button closes the dialog with Cancel.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(CertificateSelectionForm));
			certificateFileTextBox = new BindableTextBoxFile();
			passwordTextBox = new BindableTextBox();
			fromFileRadioButton = new RadioButton();
			fromStoreRadioButton = new RadioButton();
			passwordLabel = new TorlevikLabelX();
			certificateComboBox = new BindableComboBox();
			cancelButton = new ButtonX();
			okButton = new ButtonX();
			SignatureVisibleCheckBox = new CheckBoxXReadOnly();
			base.SuspendLayout();
			certificateFileTextBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			certificateFileTextBox.Border.Class = StringLookup.Get(242316);
			certificateFileTextBox.Border.CornerType = eCornerType.Square;
			certificateFileTextBox.ButtonCustom.Shortcut = (eShortcut)(Keys.Control | Keys.Enter);
			certificateFileTextBox.ButtonCustom.Visible = true;
			certificateFileTextBox.DialogPrompt = "";
			certificateFileTextBox.Extensions = new string[1]
			{
				StringLookup.Get(254398)
			};
			certificateFileTextBox.InitialDirectory = StringLookup.Get(255477);
			certificateFileTextBox.Location = new Point(36, 32);
			certificateFileTextBox.Name = StringLookup.Get(255484);
			certificateFileTextBox.Size = new Size(454, 20);
			certificateFileTextBox.TabIndex = 1;
			certificateFileTextBox.Storage = BindableTextBoxFile.StorageEnum.FilePath;
			passwordTextBox.Border.Class = StringLookup.Get(242316);
			passwordTextBox.Border.CornerType = eCornerType.Square;
			passwordTextBox.CharacterCasing = CharacterCasing.Normal;
			passwordTextBox.Location = new Point(149, 58);
			passwordTextBox.Name = StringLookup.Get(255519);
			passwordTextBox.PasswordChar = '●';
			passwordTextBox.Size = new Size(129, 20);
			passwordTextBox.TabIndex = 3;
			fromFileRadioButton.Checked = true;
			fromFileRadioButton.Location = new Point(12, 2);
			fromFileRadioButton.Name = StringLookup.Get(255552);
			fromFileRadioButton.Size = new Size(328, 24);
			fromFileRadioButton.TabIndex = 0;
			fromFileRadioButton.TabStop = true;
			fromFileRadioButton.Text = StringLookup.Get(255579);
			fromFileRadioButton.CheckedChanged += SourceRadioButton_CheckedChanged;
			fromStoreRadioButton.Location = new Point(12, 91);
			fromStoreRadioButton.Name = StringLookup.Get(255632);
			fromStoreRadioButton.Size = new Size(336, 24);
			fromStoreRadioButton.TabIndex = 4;
			fromStoreRadioButton.Text = StringLookup.Get(255665);
			fromStoreRadioButton.CheckedChanged += SourceRadioButton_CheckedChanged;
			passwordLabel.BackgroundStyle.Class = "";
			passwordLabel.BackgroundStyle.CornerType = eCornerType.Square;
			passwordLabel.Location = new Point(20, 55);
			passwordLabel.Name = StringLookup.Get(255758);
			passwordLabel.Size = new Size(123, 23);
			passwordLabel.TabIndex = 2;
			passwordLabel.Text = StringLookup.Get(255789);
			passwordLabel.Text0 = "";
			passwordLabel.TextAlignment = StringAlignment.Far;
			passwordLabel.TextE = StringLookup.Get(255818);
			passwordLabel.TextN = StringLookup.Get(255839);
			certificateComboBox.DisplayMember = StringLookup.Get(10774);
			certificateComboBox.DrawMode = DrawMode.OwnerDrawFixed;
			certificateComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			certificateComboBox.FormattingEnabled = true;
			certificateComboBox.ItemHeight = 14;
			certificateComboBox.Location = new Point(36, 121);
			certificateComboBox.Name = StringLookup.Get(255860);
			certificateComboBox.Size = new Size(454, 20);
			certificateComboBox.Source = StringLookup.Get(255885);
			certificateComboBox.Style = eDotNetBarStyle.StyleManagerControlled;
			certificateComboBox.TabIndex = 5;
			cancelButton.AccessibleRole = AccessibleRole.PushButton;
			cancelButton.ColorTable = eButtonColor.OrangeWithBackground;
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Location = new Point(266, 195);
			cancelButton.Name = StringLookup.Get(255894);
			cancelButton.Size = new Size(77, 24);
			cancelButton.TabIndex = 8;
			cancelButton.Text = StringLookup.Get(255919);
			okButton.AccessibleRole = AccessibleRole.PushButton;
			okButton.ColorTable = eButtonColor.OrangeWithBackground;
			okButton.Location = new Point(183, 195);
			okButton.Name = StringLookup.Get(255934);
			okButton.Size = new Size(77, 24);
			okButton.TabIndex = 7;
			okButton.Text = StringLookup.Get(16573);
			okButton.Click += OkButton_Click;
			SignatureVisibleCheckBox.BackgroundStyle.Class = "";
			SignatureVisibleCheckBox.BackgroundStyle.CornerType = eCornerType.Square;
			SignatureVisibleCheckBox.Location = new Point(198, 156);
			SignatureVisibleCheckBox.Name = StringLookup.Get(255951);
			SignatureVisibleCheckBox.Size = new Size(142, 23);
			SignatureVisibleCheckBox.Style = eDotNetBarStyle.StyleManagerControlled;
			SignatureVisibleCheckBox.TabIndex = 6;
			SignatureVisibleCheckBox.Text = StringLookup.Get(255982);
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(524, 232);
			base.Controls.Add(SignatureVisibleCheckBox);
			base.Controls.Add(cancelButton);
			base.Controls.Add(okButton);
			base.Controls.Add(certificateComboBox);
			base.Controls.Add(passwordLabel);
			base.Controls.Add(fromStoreRadioButton);
			base.Controls.Add(fromFileRadioButton);
			base.Controls.Add(passwordTextBox);
			base.Controls.Add(certificateFileTextBox);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.Icon = (Icon)resources.GetObject(StringLookup.Get(253912));
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = StringLookup.Get(256017);
			base.ResumeLayout(false);
			base.FormClosing += Form_FormClosing;
		}
	}
}
