/*
 * Lets the begin step attach files and lists every attached file as a link. An upload saves the
 * file under ~/Attachments with a unique prefix and adds its stored name to the hidden field,
 * whose "|"-joined value Render splits into the list. The child controls are created in OnInit so
 * that posted values and the click event reach them.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Rensatix.WFServer;

namespace ProcessControl
{
	/// <summary>
	/// The request's files: attached on the begin step, kept under the site's Attachments folder and named
	/// in the variable ATTACHMENTS ("|" between names), listed on every step.
	/// </summary>
	public class Attachments : UserControl
	{
		private HiddenField fld_ATTACHMENTS = new HiddenField();
		private FileUpload fileUpload = new FileUpload();
		private Button btnUpload = new Button();

		protected override void CreateChildControls()
		{
			fld_ATTACHMENTS.ID = "fld_ATTACHMENTS";
			fileUpload.ID = "fileUpload";
			btnUpload.ID = "btnUpload";
			btnUpload.Text = "上传附件";
			btnUpload.Click += btnUpload_Click;
			Controls.Add(fld_ATTACHMENTS);
			Controls.Add(fileUpload);
			Controls.Add(btnUpload);
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			EnsureChildControls();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Without a multipart form the browser sends no file content, so HasFile would stay
			// false.
			Page.Form.Enctype = "multipart/form-data";
			fileUpload.Visible = btnUpload.Visible = Form.TaskOf(Page).nStepType == StepTypes.STEP_TYPE_BEGIN;
		}

		private void btnUpload_Click(object sender, EventArgs e)
		{
			if (!fileUpload.HasFile)
				return;
			string strFolder = Server.MapPath("~/Attachments");
			Directory.CreateDirectory(strFolder);
			// The GUID in N format is 32 hex digits with no '_', so Render's cut after the first
			// '_' gives back the uploaded name: a.pdf is stored as <guid>_a.pdf and shown as
			// a.pdf.
			string strName = Guid.NewGuid().ToString("N") + "_" + Path.GetFileName(fileUpload.FileName);
			fileUpload.SaveAs(Path.Combine(strFolder, strName));
			fld_ATTACHMENTS.Value = fld_ATTACHMENTS.Value == "" ? strName : fld_ATTACHMENTS.Value + "|" + strName;
		}

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<div class=\"attachments\" id=\"" + ClientID + "\"><ul>");
			foreach (string strName in fld_ATTACHMENTS.Value.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
				writer.Write("<li><a href=\"Attachments/" + Uri.EscapeDataString(strName) + "\">" + HttpUtility.HtmlEncode(strName.Substring(strName.IndexOf('_') + 1)) + "</a></li>");
			writer.Write("</ul>");
			// Writes the hidden field and the upload controls inside the div.
			base.Render(writer);
			writer.Write("</div>");
		}
	}
}
