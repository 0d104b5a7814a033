<%@ Control Language="c#" AutoEventWireup="false" Inherits="ASPSlider.ASPSlider" %>
<asp:Literal id="Literal1" runat="server"></asp:Literal>
<TABLE id="tblMain" cellSpacing="0" cellPadding="0" runat="server">
	<TR id="trSliderText" runat="server">
		<TD id="tdMin" align="left" runat="server"></TD>
		<TD align="center"><asp:TextBox id="TextBox1" runat="server" Width="40px"></asp:TextBox></TD>
		<TD id="tdMax" align="right" runat="server"></TD>
	</TR>
	<TR>
		<TD id="tdSliderImg" colSpan="3" runat="server"><asp:Image id="imgSlider" runat="server" style="POSITION: relative;"></asp:Image></TD>
	</TR>
</TABLE>
<INPUT id="txtSliderPos" type="hidden" runat="server">
