// The MakeUp scene as the player builds it: controller, the view with the girl whose face slots
// carry the seven paint layers, the UI with its two side menus (a first menu of seven cosmetics, a
// second menu per cosmetic with its reset, colour icons and back button), the brush tools the
// icons take out, the star bar, the finish button and the coach's dialog template; top bar, camera
// and input manager.
using System.Collections.Generic;
using Bones2D;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	static class MakeUpScene
	{
		[Scene("MakeUp")]
		static void Build()
		{
			Kit.Camera();
			Transform canvas = Kit.Canvas();
			PopUps.TopBar(canvas);

			MakeUpController controller = Kit.Go<MakeUpController>("MakeUpController");
			controller.preLoadTextures = new[]
			{
				new ResManager.Asset("C19_Bg/C19_MakeUpBg.png", ResManager.AssetType.Texture, ResManager.AssetPath.StreamingAssets, false),
			};

			// The girl starts low and, after the coach, rises so her face (slots near y 10 at scale 2)
			// sits at the screen's centre.
			MakeUpView view = Kit.Go<MakeUpView>("MakeUpView");
			view.bgSr = Kit.Sprite("Bg", view.transform, 0, 0);
			view.girlTrans = Kit.Go("C19Girl", view.transform, 0.5f, -30f).transform;
			view.girlTrans.localScale = Vector3.one * 2;
			view.girlArm = Kit.Go<Armature>("GirlArm", view.girlTrans);
			view.girlArm.gameObject.AddComponent<Animator>();
			Transform slots = Kit.Go("slots", view.girlArm.transform).transform;
			Kit.Go<SpriteMesh>("pupils", slots, 0, 10.15f);
			view.browRtp = Layer("brow", slots, 10.6f, new Color(0.35f, 0.2f, 0.1f), out view.browTex, 100, 30);
			view.eyeShadowRtp = Layer("eye_shadow", slots, 10.35f, new Color(0.6f, 0.3f, 0.7f, 0.6f), out view.eyeShadowTex, 100, 30);
			view.eyeLineRtp = Layer("eyeline", slots, 10.2f, Color.black, out view.eyeLineTex, 100, 20);
			view.eyeLashRtp = Layer("eyelash", slots, 10.1f, new Color(0.1f, 0.1f, 0.1f), out view.eyeLashTex, 100, 20);
			view.blusherRtp = Layer("blusher_03", slots, 9.4f, new Color(1f, 0.5f, 0.6f, 0.5f), out view.blusherTex, 160, 30);
			view.lipstickURtp = Layer("mouth_u", slots, 8.9f, new Color(0.85f, 0.1f, 0.25f), out view.lipstickUTex, 60, 15);
			view.lipstickDRtp = Layer("mouth_d", slots, 8.75f, new Color(0.85f, 0.1f, 0.25f), out view.lipstickDTex, 60, 15);
			view.finishPs = Kit.Go<ParticleSystem>("FinishPs", view.transform);
			Kit.Fill(view);

			MakeUpUi ui = Kit.UI("MakeUpUi", canvas).gameObject.AddComponent<MakeUpUi>();
			controller.ui = ui;
			controller.view = view;

			// The side menus: the first slides in to x 465, the second to 485; both start tucked at 0.
			Kit.Menus(ui);
			ui.barAboutIndex = new List<RectTransform>();
			ui.barAboutBg = new List<GameObject>();
			Kit.Button("BtnBack", ui.secSelectTrans, -60, 0, ui.BackFirSelectByMakeUp);

			RectTransform finish = Kit.UI("Finish", ui.transform, 0, -400);
			Kit.UI("glow", finish).gameObject.AddComponent<Image>();
			ui.buttonFinish = Kit.Button("BtnFinish", finish, 60, 0, ui.OnClickFinish);
			ui.buttonFinish.enabled = false;
			ui.doneArrow = Kit.UI("DoneArrow", finish, 0, 60).gameObject;
			ui.doneArrow.SetActive(false);

			RectTransform stars = Kit.UI("Stars", ui.transform, 0, 380);
			ui.bar = SharedPrefabs.Bar("StarBar", stars);
			Kit.UI("cur", Kit.UI("txt", ui.bar.transform)).gameObject.AddComponent<Text>();
			ui.toObj = Kit.UI("StarTo", stars, 150, 0).gameObject;
			ui.fromObj = Kit.UI("StarFrom", ui.transform, 200, -100).gameObject;
			ui.fromObj.AddComponent<ParticleSystem>();
			ui.starCloneObj = Kit.UI("Star", ui.transform, 2000, 2000).gameObject;
			ui.starCloneObj.AddComponent<Image>();

			// The tools the colour icons take out; each brushes its layer where its centre goes.
			ui.tools = new List<GameObject>();
			GameObject browBrush = Tool("BrowBrush", ui, view.browRtp);
			GameObject shadowBrush = Tool("ShadowBrush", ui, view.eyeShadowRtp);
			GameObject linerPen = Tool("LinerPen", ui, view.eyeLineRtp);
			GameObject lashBrush = Tool("LashBrush", ui, view.eyeLashRtp);
			GameObject blusherBrush = Tool("BlusherBrush", ui, view.blusherRtp);
			GameObject lipstick = Tool("Lipstick", ui, view.lipstickURtp, view.lipstickDRtp);

			ui.browIcons = Icons("Brow", ui, view.OnBrowReset, browBrush);
			ui.browDoneObj = Entry("BtnBrow", ui, 0, ui.OnBrowSelect);
			// The eye shadow layer is hidden until a shadow is picked.
			ui.shadowIcons = Icons("Shadow", ui, view.OnEyeShadowReset, shadowBrush, view.eyeShadowRtp.gameObject);
			ui.shadowDoneObj = Entry("BtnShadow", ui, 1, ui.OnShadowSelect);
			ui.linerIcons = Icons("Liner", ui, view.OnEyeLineReset, linerPen);
			ui.linerDoneObj = Entry("BtnLiner", ui, 2, ui.OnLinerSelect);
			ui.lashIcons = Icons("Lash", ui, view.OnEyeLashReset, lashBrush);
			ui.lashDoneObj = Entry("BtnLash", ui, 3, ui.OnLashSelect);
			ui.blusherIcons = Icons("Blusher", ui, view.OnBlusherReset, blusherBrush);
			ui.blusherDoneObj = Entry("BtnBlusher", ui, 4, ui.OnBlusherSelect);
			ui.lipstickIcons = Icons("Lipstick", ui, view.OnLipstickReset, lipstick);
			ui.lipstickDoneObj = Entry("BtnLipstick", ui, 5, ui.OnLipstickSelect);
			// Contact lenses need no tool: an icon named eye_N puts pupils N in.
			ui.contactIcons = Bar("ContactIcons", ui);
			Kit.Button("EyeReset", ui.contactIcons, 0, 0, view.OnEyeReset);
			for (int i = 1; i <= 2; i++)
			{
				Button b = Kit.Button("eye_" + (i * 4 + 1), ui.contactIcons, 0, -100 * i);
				GameObject icon = b.gameObject;
				Host.AddPersistentListener(b.onClick, () => view.OnEyeClick(icon));
			}
			ui.contactDoneObj = Entry("BtnContact", ui, 6, ui.OnContactSelect);

			// The coach's dialog template, cloned by CoatchD1; its bubble starts closed.
			RectTransform template = Kit.DialogTemplate(ui.transform, 2000, 0);
			ui.showObj = template.gameObject;
			Kit.Fill(ui);
			ui.hideObj1.SetActive(false);
			ui.hideObj2.SetActive(false);
			ui.hideObj3.SetActive(false);

			view.gameObject.AddComponent<PaintWatch>().painters = new[]
			{
				view.browRtp, view.eyeShadowRtp, view.eyeLineRtp, view.eyeLashRtp, view.blusherRtp, view.lipstickURtp, view.lipstickDRtp,
			};

			Watch.Add("girl", view.girlTrans);
			Watch.Add("first menu", ui.firSelectTrans);
			Watch.Add("second menu", ui.secSelectTrans);
			Watch.Add("finish button", finish);
		}

		/// <summary>
		/// A face slot of the armature drawn through its renderer, with the paint layer on it: the
		/// layer's source texture is a blank of the slot's size in pixels (100 a unit).
		/// </summary>
		static RenderTexturePainter Layer(string slot, Transform slots, float y, Color pen, out Texture source, int w, int h)
		{
			GameObject g = Kit.Go(slot, slots, 0, y);
			g.AddComponent<SpriteMesh>();
			g.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Sprites/Default"));
			RenderTexturePainter painter = g.AddComponent<RenderTexturePainter>();
			painter.penColor = pen;
			painter.brushSize = 0.1f;
			source = new Texture2D(w, h) { name = slot };
			return painter;
		}

		/// <summary>A brush on the canvas that paints the given layers while dragged and goes back when let go.</summary>
		static GameObject Tool(string name, MakeUpUi ui, params RenderTexturePainter[] painters)
		{
			RectTransform t = Kit.UI(name, ui.transform, 250, -250);
			t.gameObject.AddComponent<Image>();
			t.gameObject.AddComponent<UGUIDrag>();
			t.gameObject.AddComponent<EarserTool>().painterCanvas = painters;
			t.gameObject.SetActive(false);
			ui.tools.Add(t.gameObject);
			return t.gameObject;
		}

		static RectTransform Bar(string name, MakeUpUi ui)
		{
			RectTransform bar = Kit.UI(name, ui.transform, 2000, 2000);
			bar.gameObject.SetActive(false);
			return bar;
		}

		/// <summary>
		/// A second-menu bar: its reset button, then two colour icons that each count a choice and
		/// take out the cosmetic's tool (and show what else the pick needs).
		/// </summary>
		static RectTransform Icons(string cosmetic, MakeUpUi ui, System.Action reset, GameObject tool, GameObject show = null)
		{
			RectTransform bar = Bar(cosmetic + "Icons", ui);
			Kit.Button(cosmetic + "Reset", bar, 0, 0, reset);
			for (int i = 1; i <= 2; i++)
			{
				Button b = Kit.Button(cosmetic + "_" + i, bar, 0, -100 * i, ui.StarJudge);
				Host.AddPersistentListener(b.onClick, () => tool.SetActive(true));
				if (show != null)
				{
					Host.AddPersistentListener(b.onClick, () => show.SetActive(true));
				}
			}
			return bar;
		}

		/// <summary>A first-menu button opening a cosmetic's bar; returns its done tick, hidden at first.</summary>
		static GameObject Entry(string name, MakeUpUi ui, int index, System.Action select)
		{
			Button b = Kit.Button(name, ui.firstContent, 0, 240 - 80 * index, select);
			GameObject done = Kit.UI("Done", b.transform, 30, 30).gameObject;
			done.SetActive(false);
			return done;
		}
	}

	/// <summary>
	/// The player's read-out of the paint layers (not the game's, not Unity's): after each frame in
	/// which the pointer is down or let go (strokes and taps), it prints, for a layer whose count
	/// changed, how many of its pixels differ from its source.
	/// </summary>
	class PaintWatch : MonoBehaviour
	{
		public RenderTexturePainter[] painters;
		readonly Dictionary<RenderTexturePainter, int> m_last = new Dictionary<RenderTexturePainter, int>();

		void LateUpdate()
		{
			if (!Input.GetMouseButton(0) && !Input.GetMouseButtonUp(0))
			{
				return;
			}
			foreach (RenderTexturePainter p in painters)
			{
				int n = Painted(p);
				int last;
				if (m_last.TryGetValue(p, out last) ? last == n : n == 0)
				{
					continue;
				}
				m_last[p] = n;
				Host.Trace("paint: " + p.name + " " + n + " px");
			}
		}

		/// <summary>Pixels of the layer's render texture that differ from its source texture.</summary>
		public static int Painted(RenderTexturePainter p)
		{
			if (p.renderTexture == null)
			{
				return 0;
			}
			RenderTexture rt = p.renderTexture;
			var now = new Texture2D(rt.width, rt.height);
			RenderTexture prev = RenderTexture.active;
			RenderTexture.active = rt;
			now.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
			RenderTexture.active = prev;
			Color32[] a = now.GetPixels32();
			Color32[] b = ((Texture2D)p.sourceTexture).GetPixels32();
			int n = 0;
			for (int i = 0; i < a.Length && i < b.Length; i++)
			{
				if (a[i].r != b[i].r || a[i].g != b[i].g || a[i].b != b[i].b || a[i].a != b[i].a)
				{
					n++;
				}
			}
			return n;
		}
	}
}
