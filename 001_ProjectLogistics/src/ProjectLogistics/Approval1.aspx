<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Approval1.aspx.cs" Inherits="ProjectLogistics.Approval1" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
	<meta charset="utf-8" />
	<title>部门审批</title>
</head>
<body>
<form id="form1" runat="server">
	<h1>部门审批</h1>
	<pc:UserInfo ID="UserInfo1" runat="server" />
	<table class="fields">
		<tr><td>项目名称</td><td><asp:Label ID="fld_ITEMNAME" runat="server" /></td></tr>
		<tr><td>项目编号</td><td><asp:Label ID="fld_ITEMNO" runat="server" /></td></tr>
		<tr><td>项目规模</td><td><asp:Label ID="fld_ITEMSCALE" runat="server" /></td></tr>
		<tr><td>费用类别</td><td><asp:Label ID="fld_ITEMCASE" runat="server" /></td></tr>
		<tr><td>费用归属</td><td><asp:Label ID="fld_COSTBELONG" runat="server" /></td></tr>
		<tr><td>报销单号</td><td><asp:Label ID="fld_ITEMNUMBER" runat="server" /></td></tr>
		<tr><td>报销金额</td><td><asp:Label ID="fld_REIMAMOUNT" runat="server" /></td></tr>
		<tr><td>大写金额</td><td><asp:Label ID="fld_UPPER" runat="server" /></td></tr>
		<tr><td>收款账号</td><td><asp:Label ID="fld_ACCOUNT" runat="server" /></td></tr>
		<tr><td>开户银行</td><td><asp:Label ID="fld_BANK" runat="server" /></td></tr>
		<tr><td>银行行号</td><td><asp:Label ID="fld_BANKID" runat="server" /></td></tr>
		<tr><td>报销说明</td><td><asp:Label ID="fld_DESCRIBE" runat="server" /></td></tr>
	</table>
	<asp:Repeater ID="fld_detail_PROC_ITEMREIM_DETAIL" runat="server">
		<HeaderTemplate><table class="detail"><tr><th>费用类型</th><th>摘要</th><th>金额</th></tr></HeaderTemplate>
		<ItemTemplate><tr><td><asp:Label ID="fld_FEETYPE" runat="server" Text='<%# Eval("FEETYPE") %>' /></td><td><asp:Label ID="fld_FEEDESC" runat="server" Text='<%# Eval("FEEDESC") %>' /></td><td><asp:Label ID="fld_FEEMONEY" runat="server" Text='<%# Eval("FEEMONEY") %>' /></td></tr></ItemTemplate>
		<FooterTemplate></table></FooterTemplate>
	</asp:Repeater>
	<pc:Attachments ID="Attachments1" runat="server" />
	<pc:ApprovalHistory ID="ApprovalHistory1" runat="server" />
	<pc:ButtonList ID="ButtonList1" runat="server" />
</form>
</body>
</html>
