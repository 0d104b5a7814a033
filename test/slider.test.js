// Serves a copy of src/ (built) with pages of its own through ./start, and checks each job of the slider.
const { test, before, after } = require('node:test');
const assert = require('node:assert');
const { spawn } = require('node:child_process');
const fs = require('node:fs'), os = require('node:os'), path = require('node:path'), vm = require('node:vm');

const site = fs.mkdtempSync(path.join(os.tmpdir(), 'slider-'));
const port = 20000 + Math.floor(Math.random() * 20000);
const url = (page) => `http://127.0.0.1:${port}/${page}`;
const tag = (attrs) => `<uc1:ASPSlider runat="server" ${attrs} />`;
const pages = {
	'Look.aspx': tag('id="S" MinValue="-10" MaxValue="10" CurrentValue="0" SliderHeight="20px" ScaleBgImageURL="bg.gif" ScaleBgColor="red" ValueLabelClass="lbl" MiddleTextClass="mid" SliderBorderColor="blue" SliderBorderSize="2"'),
	'Two.aspx': tag('id="A" SliderWidth="200px" CurrentValue="50" OnChangeClientCallBack="cbA"') + tag('id="B" SliderWidth="200px" CurrentValue="50" OnChangeClientCallBack="cbB"'),
	'Over.aspx': tag('id="S" CurrentValue="150"'),
	'Unset.aspx': tag('id="S" MinValue="-10" MaxValue="10"'),
	'Set.aspx': '<script runat="server">void Page_Load(object s, EventArgs e) { S.CurrentValue = 25; }</script>' + tag('id="S"'),
	'Wide.aspx': tag('id="S" SliderWidth="wide" CurrentValue="50"'),
};
let server;

before(async () => {
	fs.cpSync(path.join(__dirname, '../src'), site, { recursive: true });
	for (const [name, body] of Object.entries(pages))
		fs.writeFileSync(path.join(site, name), '<%@ Page Language="c#" %><%@ Register TagPrefix="uc1" TagName="ASPSlider" Src="ASPSlider.ascx" %>\n<form runat="server">' + body + '</form>');
	server = spawn(path.join(__dirname, '../start'), [site], { env: { ...process.env, PORT: port }, detached: true, stdio: 'ignore' });
	for (let i = 0; i < 240; i++) {
		try { if ((await fetch(url('Default.aspx'))).status === 200) return; } catch (e) {}
		await new Promise((r) => setTimeout(r, 500));
	}
	throw new Error('the slider was not served');
});

after(() => { process.kill(-server.pid, 'SIGTERM'); fs.rmSync(site, { recursive: true, force: true }); });

const get = async (page) => (await fetch(url(page))).text();
const postBack = async (page, changes = {}) => {
	const form = new URLSearchParams();
	for (const [, name, value] of (await get(page)).matchAll(/<input[^>]*name="([^"]+)"[^>]*value="([^"]*)"/g)) form.set(name, value);
	for (const [name, value] of Object.entries(changes)) form.set(name, value);
	return (await fetch(url(page), { method: 'POST', body: form })).text();
};
const element = (html, id) => (html.match(new RegExp(`<\\w+[^>]*\\sid="${id}"[^>]*>`)) || [''])[0];

test('shows the slider', async () => {
	const html = await get('Default.aspx');
	assert.match(html, /id="Slider1_tdMin"[^>]*>0</);
	assert.match(html, /id="Slider1_tdMax"[^>]*>100</);
	assert.match(element(html, 'Slider1_TextBox1'), /value="50"/);
	assert.match(element(html, 'Slider1_imgSlider'), /LEFT:92px/);
	assert.match(element(html, 'Slider1_txtSliderPos'), /value="92"/);
	assert.match(html, /function divMouseOverSlider1\(\)[^]*function toggleMouseFlagSlider1\(\)/);

	const look = await get('Look.aspx');
	for (const attribute of [/HEIGHT:20px/, /background="bg.gif"/, /bgcolor="red"/]) assert.match(element(look, 'S_tdSliderImg'), attribute);
	assert.match(element(look, 'S_tdMin'), /class="lbl"/);
	assert.match(element(look, 'S_tdMax'), /class="lbl"/);
	assert.match(element(look, 'S_TextBox1'), /class="mid"/);
	assert.match(element(look, 'S_tblMain'), /WIDTH:200px/);
	assert.match(element(look, 'S_tblMain'), /borderColor="blue"/i);
	assert.match(element(look, 'S_tblMain'), /border="2"/);
	assert.match(element(look, 'S_imgSlider'), /LEFT:92px/);

	const unset = await get('Unset.aspx');
	assert.match(element(unset, 'S_TextBox1'), /value="-10"/);
	assert.match(element(unset, 'S_imgSlider'), /LEFT:0px/);
});

test('posts back the value and the marker', async () => {
	const back = await postBack('Default.aspx', { 'Slider1$TextBox1': '73', 'Slider1$txtSliderPos': '134' });
	assert.match(back, /id="lblValue">73</);
	assert.match(element(back, 'Slider1_imgSlider'), /LEFT:134px/);
	assert.match(element(back, 'Slider1_TextBox1'), /value="73"/);

	const set = await postBack('Set.aspx');
	assert.match(element(set, 'S_imgSlider'), /LEFT:46px/);
	assert.match(element(set, 'S_txtSliderPos'), /value="46"/);
});

test('drags in a stand-in for Internet Explorer', async () => {
	const html = await get('Two.aspx');
	const elements = {};
	const calls = [];
	const ctx = vm.createContext({
		event: { x: 0 }, cbA: (v) => calls.push('A' + v), cbB: (v) => calls.push('B' + v),
		document: { getElementById: (id, tag = element(html, id)) => elements[id] || (elements[id] = {
			value: (tag.match(/value="([^"]*)"/) || [])[1],
			style: { width: (tag.match(/WIDTH:(\w+)/) || [])[1], posLeft: +(tag.match(/LEFT:(\d+)px/) || [0, 0])[1] },
		}) },
	});
	for (const [, script] of html.matchAll(/<script>(.*?)<\/script>/g)) vm.runInContext(script, ctx);
	const table = element(html, 'A_tblMain');
	const click = () => vm.runInContext(table.match(/onclick="([^"]+)"/)[1], ctx);
	const move = (x) => { ctx.event.x = x; vm.runInContext(table.match(/onmousemove="([^"]+)"/)[1], ctx); };
	const state = (id) => [ctx.document.getElementById(id + '_imgSlider').style.posLeft, String(ctx.document.getElementById(id + '_TextBox1').value), String(ctx.document.getElementById(id + '_txtSliderPos').value)];

	move(150);
	assert.deepStrictEqual(state('A'), [92, '50', '92']);
	click();
	move(200);
	assert.deepStrictEqual(state('A'), [184, '100', '184']);
	move(108);
	assert.deepStrictEqual(state('A'), [92, '50', '92']);
	move(16);
	assert.deepStrictEqual(state('A'), [0, '0', '0']);
	click();
	move(150);
	assert.deepStrictEqual(state('A'), [0, '0', '0']);
	assert.deepStrictEqual(calls, ['A100', 'A50', 'A0']);
	assert.deepStrictEqual(state('B'), [92, '50', '92']);
});

test('refuses a CurrentValue out of range, and a SliderWidth that is no width', async () => {
	for (const [page, message] of [['Over.aspx', 'CurrentValue cannot be greater than MaxValue and less than MinValue'], ['Wide.aspx', 'Invalid value specified for SliderWidth']]) {
		const res = await fetch(url(page));
		assert.strictEqual(res.status, 500, page);
		assert.ok((await res.text()).includes(message), page);
	}
});
