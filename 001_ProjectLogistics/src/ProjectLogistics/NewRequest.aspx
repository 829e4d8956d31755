<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="NewRequest.aspx.cs" Inherits="ProjectLogistics.NewRequest" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
	<meta charset="utf-8" />
	<title>项目报销申请</title>
</head>
<body>
<form id="form1" runat="server">
	<h1>项目报销申请</h1>
	<pc:UserInfo ID="UserInfo1" runat="server" />
	<table class="fields">
		<tr><td>项目名称</td><td><asp:TextBox ID="fld_ITEMNAME" runat="server" /></td></tr>
		<tr><td>项目编号</td><td><asp:TextBox ID="fld_ITEMNO" runat="server" /></td></tr>
		<tr><td>项目规模</td><td><asp:TextBox ID="fld_ITEMSCALE" runat="server" /></td></tr>
		<tr><td>费用类别</td><td><asp:DropDownList ID="fld_ITEMCASE" runat="server"><asp:ListItem>差旅费</asp:ListItem><asp:ListItem>办公费</asp:ListItem><asp:ListItem>招待费</asp:ListItem><asp:ListItem>其他</asp:ListItem></asp:DropDownList></td></tr>
		<tr><td>费用归属</td><td><asp:TextBox ID="fld_COSTBELONG" runat="server" /></td></tr>
		<tr><td>报销单号</td><td><asp:Label ID="lblITEMNUMBER" runat="server" /><asp:TextBox ID="fld_ITEMNUMBER" runat="server" ReadOnly="true" /></td></tr>
		<tr><td><asp:Label ID="lblAmount" runat="server" Text="报销金额" /></td><td><asp:TextBox ID="fld_REIMAMOUNT" runat="server" /></td></tr>
		<tr><td><asp:Label ID="lblUpper" runat="server" Text="大写金额" /></td><td><asp:TextBox ID="fld_UPPER" runat="server" /></td></tr>
		<tr><td>收款账号</td><td><asp:TextBox ID="fld_ACCOUNT" runat="server" /></td></tr>
		<tr><td>开户银行</td><td><asp:TextBox ID="fld_BANK" runat="server" /></td></tr>
		<tr><td>银行行号</td><td><asp:TextBox ID="fld_BANKID" runat="server" /></td></tr>
		<tr><td>报销说明</td><td><asp:TextBox ID="fld_DESCRIBE" runat="server" /></td></tr>
	</table>
	<asp:Repeater ID="fld_detail_PROC_ITEMREIM_DETAIL" runat="server" OnItemCommand="fld_detail_PROC_ITEMREIM_DETAIL_ItemCommand">
		<HeaderTemplate><table class="detail"><tr><th>费用类型</th><th>摘要</th><th>金额</th><th></th></tr></HeaderTemplate>
		<ItemTemplate><tr><td><asp:TextBox ID="fld_FEETYPE" runat="server" Text='<%# Eval("FEETYPE") %>' /></td><td><asp:TextBox ID="fld_FEEDESC" runat="server" Text='<%# Eval("FEEDESC") %>' /></td><td><asp:TextBox ID="fld_FEEMONEY" runat="server" Text='<%# Eval("FEEMONEY") %>' /></td><td><asp:LinkButton ID="btnDelete" runat="server" CommandName="Delete" Text="删除" /></td></tr></ItemTemplate>
		<FooterTemplate></table></FooterTemplate>
	</asp:Repeater>
	<asp:Button ID="btnAdd" runat="server" Text="添加明细" OnClick="btnAdd_Click" />
	<pc:Attachments ID="Attachments1" runat="server" />
	<pc:ApprovalHistory ID="ApprovalHistory1" runat="server" />
	<pc:ButtonList ID="ButtonList1" runat="server" />
</form>
</body>
</html>
