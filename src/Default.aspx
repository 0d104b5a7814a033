<%@ Page Language="c#" %>
<%@ Register TagPrefix="uc1" TagName="ASPSlider" Src="ASPSlider.ascx" %>
<script runat="server">
	void btnSubmit_Click(object sender, EventArgs e)
	{
		lblValue.Text = Slider1.CurrentValue.ToString();
	}
</script>
<HTML>
	<HEAD>
		<title>ASPSlider</title>
		<script>
		function sliderChanged(val)
		{
			document.getElementById('spnClientValue').innerText = val;
		}
		</script>
	</HEAD>
	<body>
		<form id="Form1" method="post" runat="server">
			<uc1:ASPSlider id="Slider1" runat="server" MinValue="0" MaxValue="100" SliderWidth="200px" CurrentValue="50"
				SliderImageURL="slider.gif" ScaleBgColor="#c0c0c0" OnChangeClientCallBack="sliderChanged"></uc1:ASPSlider>
			<P>Moving: <span id="spnClientValue"></span></P>
			<asp:Button id="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click"></asp:Button>
			<asp:Label id="lblValue" runat="server"></asp:Label>
		</form>
	</body>
</HTML>
