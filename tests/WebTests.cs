/*
 * Drives the running web site over HTTP the way a browser posts its forms. SiteFixture starts the
 * site once per test class and stops it afterwards. FormPage scrapes a page's inputs and selects
 * into a field map, finds text, values and links with regular expressions, and posts the fields
 * back as a multipart form. The tests fill and submit expense requests, follow each step's next
 * link as the next user, approve or return the request, and check messages, carried-over data,
 * history and attachment downloads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace ObsaLix.Tests
{
	/// <summary>
	/// Starts the site (001_ProjectLogistics/site.sh) on its own port with the tests' WebSeed.xml.
	/// </summary>
	public class SiteFixture : IDisposable
	{
		/// <summary>
		/// The port here must match the PORT variable passed to the script in Run.
		/// </summary>
		public const string Root = "http://127.0.0.1:8090/";
		/// <summary>
		/// The script path is resolved four directories up from the test build output.
		/// </summary>
		private string m_strScript = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../001_ProjectLogistics/site.sh"));

		public SiteFixture()
		{
			Run("start");
		}

		private void Run(string strCommand)
		{
			// Waits for the script to exit, so the start command must return once the site is up.
			ProcessStartInfo info = new ProcessStartInfo("bash", "\"" + m_strScript + "\" " + strCommand);
			info.UseShellExecute = false;
			info.EnvironmentVariables["PORT"] = "8090";
			info.EnvironmentVariables["WFSERVER_SEED"] = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WebSeed.xml");
			Process.Start(info).WaitForExit();
		}

		public void Dispose()
		{
			Run("stop");
		}
	}

	/// <summary>
	/// A page of the site as a browser holds it: its form's fields, posted back as the form would post them.
	/// </summary>
	public class FormPage
	{
		public string strUrl, strHtml;
		public Dictionary<string, string> Fields = new Dictionary<string, string>();

		/// <summary>
		/// Relative URLs are resolved against the site root. The whole page is read as UTF-8 so the
		/// Chinese labels compare correctly.
		/// </summary>
		public static FormPage Open(string strUrl)
		{
			return new FormPage(Root(strUrl), new WebClient { Encoding = Encoding.UTF8 }.DownloadString(Root(strUrl)));
		}

		private static string Root(string strUrl)
		{
			return strUrl.StartsWith("http") ? strUrl : SiteFixture.Root + strUrl;
		}

		private FormPage(string strUrl, string strHtml)
		{
			this.strUrl = strUrl;
			this.strHtml = strHtml;
			// Fails the test if the page shows an application exception.
			Assert.DoesNotContain("Application Exception", strHtml);
			// Collects every named input except submit and file inputs, defaulting a missing value
			// to an empty string. A later input with the same name overwrites an earlier one.
			foreach (Match input in Regex.Matches(strHtml, "<input ([^>]*)>"))
			{
				string strAttrs = input.Groups[1].Value;
				string strType = Attr(strAttrs, "type");
				if (strType != "submit" && strType != "file" && Attr(strAttrs, "name") != null)
					Fields[Attr(strAttrs, "name")] = Attr(strAttrs, "value") ?? "";
			}
			foreach (Match select in Regex.Matches(strHtml, "<select name=\"([^\"]+)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
			{
				// A select takes its selected option, which must be written exactly as
				// selected="selected" followed by value. Without one it takes the first option's
				// value, as a browser would.
				Match chosen = Regex.Match(select.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
				Fields[select.Groups[1].Value] = HttpUtility.HtmlDecode((chosen.Success ? chosen : Regex.Match(select.Groups[2].Value, "value=\"([^\"]*)\"")).Groups[1].Value);
			}
		}

		private static string Attr(string strAttrs, string strName)
		{
			// Requires double-quoted attributes and returns null when the attribute is absent.
			// Callers use that null to tell a missing value from an empty one.
			Match m = Regex.Match(strAttrs, "\\b" + strName + "=\"([^\"]*)\"");
			return m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Value) : null;
		}

		/// <summary>
		/// The text of the element with the id, or the value of the input with it.
		/// </summary>
		public string Text(string strID)
		{
			// The backreference makes the closing tag match the opening span or a. The lazy match
			// then stops at that element's own end tag.
			Match m = Regex.Match(strHtml, "<(span|a)[^>]* id=\"" + strID + "\"[^>]*>(.*?)</\\1>");
			if (m.Success)
				return HttpUtility.HtmlDecode(m.Groups[2].Value);
			m = Regex.Match(strHtml, "<input [^>]*id=\"" + strID + "\"[^>]*>");
			Assert.True(m.Success, strID + " not found");
			return Attr(m.Value, "value") ?? "";
		}

		/// <summary>
		/// The values of the inputs whose names match the pattern, in the page's order.
		/// </summary>
		public string[] Values(string strNamePattern)
		{
			// The pattern is a regular expression over the whole name, so "fld_FEETYPE$" selects
			// every row's field by its name suffix.
			return Regex.Matches(strHtml, "<input [^>]*>").Cast<Match>().Where(m => Regex.IsMatch(Attr(m.Value, "name") ?? "", strNamePattern)).Select(m => Attr(m.Value, "value") ?? "").ToArray();
		}

		public string Link(string strID)
		{
			// If no such anchor exists the match is empty and Attr returns null.
			return Attr(Regex.Match(strHtml, "<a [^>]*id=\"" + strID + "\"[^>]*>").Value, "href");
		}

		/// <summary>
		/// Posts the form back with a button (or a link's post-back target) and a file, if given.
		/// </summary>
		public FormPage Post(string strButton, string strEventTarget = null, string strFile = null, byte[] file = null)
		{
			// A new GUID boundary keeps the separator from appearing in any field value.
			string strBoundary = "----form" + Guid.NewGuid().ToString("N");
			MemoryStream body = new MemoryStream();
			Action<string> write = s => { byte[] b = Encoding.UTF8.GetBytes(s); body.Write(b, 0, b.Length); };
			// Posts a copy of Fields, so the clicked button and event target never stick to this
			// page's map.
			Dictionary<string, string> fields = new Dictionary<string, string>(Fields);
			if (strButton != null)
				fields[strButton] = Regex.Match(strHtml, "name=\"" + Regex.Escape(strButton) + "\" value=\"([^\"]*)\"").Groups[1].Value;
			if (strEventTarget != null)
			{
				// Setting __EVENTTARGET with an empty argument makes the post read as a link's
				// postback instead of a button click.
				fields["__EVENTTARGET"] = strEventTarget;
				fields["__EVENTARGUMENT"] = "";
			}
			foreach (KeyValuePair<string, string> field in fields)
				write("--" + strBoundary + "\r\nContent-Disposition: form-data; name=\"" + field.Key + "\"\r\n\r\n" + field.Value + "\r\n");
			if (strFile != null)
			{
				// The file always goes in the part named Attachments1$fileUpload, the upload
				// control these pages use.
				write("--" + strBoundary + "\r\nContent-Disposition: form-data; name=\"Attachments1$fileUpload\"; filename=\"" + strFile + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
				body.Write(file, 0, file.Length);
				write("\r\n");
			}
			write("--" + strBoundary + "--\r\n");
			WebClient client = new WebClient { Encoding = Encoding.UTF8 };
			client.Headers[HttpRequestHeader.ContentType] = "multipart/form-data; boundary=" + strBoundary;
			// Posts back to the same URL and wraps the response as the next page, so posts can be
			// chained.
			return new FormPage(strUrl, Encoding.UTF8.GetString(client.UploadData(strUrl, body.ToArray())));
		}
	}

	public class WebTests : IClassFixture<SiteFixture>
	{
		private const string m_strDetail = "fld_detail_PROC_ITEMREIM_DETAIL";

		/// <summary>
		/// Fills a new request as the user, with two detail rows (the first added one deleted again), and submits it.
		/// </summary>
		private static FormPage Submit(string strUser, string strItem)
		{
			// The request starts from task S1 as the given user.
			FormPage page = FormPage.Open("NewRequest.aspx?TaskID=S1&UserName=" + strUser);
			page.Fields["fld_ITEMNAME"] = strItem;
			page.Fields["fld_REIMAMOUNT"] = "350";
			page.Fields["fld_ITEMCASE"] = "办公费";
			page = page.Post("btnAdd").Post("btnAdd").Post("btnAdd");
			// Each row's ID prefix is its FEETYPE field name without the 12-character
			// "$fld_FEETYPE" suffix.
			string[] rowIDs = page.Fields.Keys.Where(k => k.EndsWith("$fld_FEETYPE")).Select(k => k.Substring(0, k.Length - 12)).ToArray();
			Assert.Equal(3, rowIDs.Length);
			for (int i = 0; i < 3; i++)
			{
				page.Fields[rowIDs[i] + "$fld_FEETYPE"] = "type" + i;
				page.Fields[rowIDs[i] + "$fld_FEEDESC"] = "desc" + i;
				// Rows get amounts 100, 200 and 300. Deleting the first row leaves type1 and type2
				// with 200 and 300.
				page.Fields[rowIDs[i] + "$fld_FEEMONEY"] = (100 * (i + 1)).ToString();
			}
			page = page.Post(null, rowIDs[0] + "$btnDelete");
			Assert.Equal(new[] { "type1", "type2" }, page.Values("fld_FEETYPE$"));
			Assert.Equal(new[] { "200", "300" }, page.Values("fld_FEEMONEY$"));
			page = page.Post("Attachments1$btnUpload", null, "receipt.txt", Encoding.UTF8.GetBytes("receipt"));
			Assert.Contains(">receipt.txt</a>", page.strHtml);
			return page.Post("ButtonList1$btnSubmit");
		}

		private static void AssertHistory(FormPage page, params string[] steps)
		{
			// Without the Singleline option, "." does not cross line breaks, so the history table
			// must be written on one line for the match to succeed. The first cell of each row is
			// taken as the step name.
			string strTable = Regex.Match(page.strHtml, "<table class=\"history\".*?</table>").Value;
			Assert.Equal(steps, Regex.Matches(strTable, "<tr><td>([^<]*)</td>").Cast<Match>().Select(m => m.Groups[1].Value));
		}

		[Fact]
		public void NewRequestSendsFieldsRowsAndFileAsAnIncident()
		{
			FormPage sent = Submit("acc", "Printer");
			Assert.Matches("^已发送，流程实例 \\d+。下一步：部门审批（fin）$", sent.Text("ButtonList1_lblMessage"));
			// The item number is CW- followed by 17 digits. The department-switch test shows the
			// prefix depends on the applicant's department.
			Assert.Matches("^CW-\\d{17}$", sent.Fields["fld_ITEMNUMBER"]);
			Assert.StartsWith("CW-", sent.Text("lblITEMNUMBER"));

			// The message's next link opens the approval page as fin. Fields the applicant entered
			// show there as text.
			FormPage approval = FormPage.Open(sent.Link("ButtonList1_lnkNext"));
			Assert.Contains("UserName=fin", approval.strUrl);
			Assert.Equal("Printer", approval.Text("fld_ITEMNAME"));
			Assert.Equal("办公费", approval.Text("fld_ITEMCASE"));
			Assert.Equal(sent.Fields["fld_ITEMNUMBER"], approval.Text("fld_ITEMNUMBER"));
			Assert.Equal("财务部[1005051]", approval.Fields["UserInfo1$var_CenterDepartment"]);
			// Detail rows appear on approval as elements with row IDs, not as inputs. Only the two
			// rows left after the delete remain.
			Assert.Equal(new[] { "type1", "type2" }, Regex.Matches(approval.strHtml, "id=\"" + m_strDetail + "_\\w+_fld_FEETYPE\\w*\">([^<]*)<").Cast<Match>().Select(m => m.Groups[1].Value));
			Assert.Contains(">receipt.txt</a>", approval.strHtml);
			AssertHistory(approval, "报销申请", "部门审批");
		}

		[Fact]
		public void ApprovalsMoveTheRequestToItsEnd()
		{
			FormPage approval1 = FormPage.Open(Submit("acc", "Desk").Link("ButtonList1_lnkNext"));
			FormPage sent = approval1.Post("ButtonList1$btnApprove");
			Assert.EndsWith("下一步：出纳审核（cash）", sent.Text("ButtonList1_lblMessage"));

			// The cashier step is the first with an editable amount. The value entered there shows
			// read-only on the last step.
			FormPage cb = FormPage.Open(sent.Link("ButtonList1_lnkNext"));
			Assert.Equal("Desk", cb.Text("fld_ITEMNAME"));
			cb.Fields["fld_AMOUNT"] = "320";
			sent = cb.Post("ButtonList1$btnApprove");
			Assert.EndsWith("下一步：总经理审批（boss）", sent.Text("ButtonList1_lblMessage"));

			FormPage last = FormPage.Open(sent.Link("ButtonList1_lnkNext"));
			Assert.Equal("320", last.Text("fld_AMOUNT"));
			Assert.Equal("Desk", last.Text("fld_ITEMNAME"));
			Assert.Contains(">receipt.txt</a>", last.strHtml);
			AssertHistory(last, "报销申请", "部门审批", "出纳审核", "总经理审批");
			Assert.EndsWith("流程已结束。", last.Post("ButtonList1$btnApprove").Text("ButtonList1_lblMessage"));
			// Reopening the first approval page and approving again fails, because that task was
			// already sent.
			Assert.Equal("发送失败：The task could not be sent.", FormPage.Open(approval1.strUrl).Post("ButtonList1$btnApprove").Text("ButtonList1_lblMessage"));
		}

		[Fact]
		public void ReturnSendsTheRequestBackToTheApplicant()
		{
			// Returning sends the incident back to acc with a new task ID starting with T. The
			// page reopens with the original fields, department and detail rows filled in.
			FormPage sent = FormPage.Open(Submit("acc", "Chair").Link("ButtonList1_lnkNext")).Post("ButtonList1$btnReturn");
			Assert.Matches("^已退回，流程实例 \\d+。下一步：报销申请（acc）$", sent.Text("ButtonList1_lblMessage"));
			FormPage again = FormPage.Open(sent.Link("ButtonList1_lnkNext"));
			Assert.Contains("NewRequest.aspx?TaskID=T", again.strUrl);
			Assert.Equal("Chair", again.Fields["fld_ITEMNAME"]);
			Assert.Equal("财务部[1005051]", again.Fields["UserInfo1$var_CenterDepartment"]);
			Assert.Equal(new[] { "desc1", "desc2" }, again.Values("fld_FEEDESC$"));
			Assert.EndsWith("下一步：部门审批（fin）", again.Post("ButtonList1$btnSubmit").Text("ButtonList1_lblMessage"));
		}

		[Fact]
		public void AttachmentsDownloadAsTheyWereUploaded()
		{
			FormPage page = FormPage.Open("NewRequest.aspx?TaskID=S1&UserName=acc");
			page = page.Post("Attachments1$btnUpload", null, "invoice #1.txt", Encoding.UTF8.GetBytes("invoice"));
			page = page.Post("Attachments1$btnUpload", null, "page.aspx", Encoding.UTF8.GetBytes("<%= 6 * 7 %>"));
			// Links are relative to the site root. Each download must return the exact bytes
			// uploaded, including a file name with # and a .aspx file, whose content comes back as
			// literal text.
			string[] links = Regex.Matches(page.strHtml, "<li><a href=\"([^\"]*)\">").Cast<Match>().Select(m => SiteFixture.Root + m.Groups[1].Value).ToArray();
			Assert.Equal(new[] { "invoice", "<%= 6 * 7 %>" }, links.Select(l => new WebClient().DownloadString(l)));
		}

		[Fact]
		public void DepartmentOutsideTheSwitchGivesAnEmptyPrefix()
		{
			// For log's department the item number has no prefix, only the dash and 17 digits.
			FormPage sent = Submit("log", "Boxes");
			Assert.Matches("^-\\d{17}$", sent.Fields["fld_ITEMNUMBER"]);
		}
	}
}
