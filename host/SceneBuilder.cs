/*
 * Builds in code the object graph the program's scripts expect at start-up. Build resets the
 * engine, the screen and static TouchManager values, then Create makes the TouchManager and
 * AudioManager, wires them to each other and calls the sub-builders in a fixed order: strip
 * layout, image, files, web, browser. Later builders depend on objects made earlier, such as the
 * "Prefabs" holder they find by name and toolbar buttons they copy. Many fields are set by
 * reflection from names built out of sizes and indices, so a field renamed in a script makes
 * GetField return null and the build fails there. Click, Run and Track then drive input and
 * coroutines frame by frame.
 */
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Does what the scene file and the Inspector do for the program in the engine: creates the
/// objects the scripts touch, with plain positions and sizes, placeholder art and generated note
/// tones, and wires the references between them. Used by the start command and by the tests.
/// </summary>
public class SceneBuilder
{
	/// <summary>
	/// The managers Create makes, kept so callers such as Program can reach them after Build
	/// returns.
	/// </summary>
	public TouchManager touchManager;
	public AudioManager audioManager;
	public PianoManager pianoManager;
	public AlertManager alertManager;

	public const float RowSpacing = 1f;		//world z between two pitch rows
	static readonly Vector3 One = new Vector3(1, 1, 1);
	/// <summary>
	/// The four strip sizes. The paper loop in Create and the loop in CreateStripLayout build one
	/// set of objects per entry and look up TouchManager fields whose names contain these numbers,
	/// so every entry needs matching fields.
	/// </summary>
	static readonly int[] Sizes = { 15, 20, 30, 33 };

	/// <summary>
	/// Static TouchManager values outlive the objects, so they are reset here before Create runs.
	/// </summary>
	public static SceneBuilder Build()
	{
		Engine.Reset();
		Screen.SetResolution(1024, 768, false);
		TouchManager.currentStripSize = 15;
		// AlertManager.Update writes TouchManager.alertResult. Clearing these statics keeps an
		// answer left from an earlier build from being read as a new one.
		TouchManager.alertResult = TouchManager.keyboardEntryResult = TouchManager.pickedFilename = string.Empty;
		SceneBuilder s = new SceneBuilder();
		s.Create();
		return s;
	}

	// an object with its components, under a parent, at a world position
	public static Transform Obj(string name, Transform parent, Vector3 position, params Type[] components)
	{
		// The position is a world position, as Transform.position is. A null parent leaves the
		// object at the root, which is how the cameras and screens are made.
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = position;
		foreach (Type t in components) go.AddComponent(t);
		return go.transform;
	}

	// a quad-like visible object: mesh with four vertices, a renderer and optionally a box collider
	public static Transform Shape(string name, Transform parent, Vector3 position, Vector3 scale, bool collider)
	{
		Transform t = Obj(name, parent, position, typeof(MeshFilter), typeof(MeshRenderer));
		t.localScale = scale;
		// new Vector3[4] leaves all four vertices at the origin, so the mesh has a vertex count
		// but no extent.
		t.GetComponent<MeshFilter>().mesh = new Mesh { vertices = new Vector3[4] };
		if (collider) t.gameObject.AddComponent<BoxCollider>();
		return t;
	}

	public static TextMesh Text(string name, Transform parent, Vector3 position)
	{
		return Obj(name, parent, position, typeof(TextMesh)).GetComponent<TextMesh>();
	}

	// a dialog button: a collider on layer 13 (recoloured by SetVColor) under its AlertButtonScript,
	// with a label
	public static Transform Button(string objectName, string buttonName, string label, Transform parent, Vector3 position, out TextMesh text)
	{
		Transform go = Obj(objectName, parent, position, typeof(AlertButtonScript));
		// buttonName is what a click reports: AlertManager.Update copies it into
		// TouchManager.alertResult. The label is only what is shown.
		go.GetComponent<AlertButtonScript>().buttonName = buttonName;
		text = Text("text", go, position);
		text.text = label;
		// AlertButtonScript.clicked takes the collider's direct parent and looks for the
		// AlertButtonScript there. The hit shape must therefore stay an immediate child of the
		// button object.
		Transform hit = Shape("hit", go, position, new Vector3(4, 1, 2), true);
		hit.gameObject.layer = 13;
		hit.gameObject.AddComponent<SetVColor>();
		return go;
	}

	// orthographic camera looking down, covering a viewport rect of the screen
	public static Camera Cam(string name, Vector3 position, float size, Rect rect, bool enabled)
	{
		Camera cam = Obj(name, null, position, typeof(Camera)).GetComponent<Camera>();
		cam.orthographicSize = size;
		cam.rect = rect;
		// Cameras made disabled show nothing until the program enables them. Program's start loop
		// watches statusCamera.enabled to know when a status message is up.
		cam.enabled = enabled;
		return cam;
	}

	// what the engine's scene loading does: serialized lists and arrays start empty, strings ""
	public static void Serialized(Component c)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			// Only public instance fields that are still null are filled, so values from field
			// initialisers or earlier assignments stay. Fields marked NonSerialized stay null.
			// Component and Transform fields also stay null and are wired by hand afterwards.
			// Example: a null public string becomes "", a null int[] becomes a zero-length int[],
			// and a null List<Transform> becomes an empty list.
			if (f.IsDefined(typeof(NonSerializedAttribute)) || f.GetValue(c) != null) continue;
			if (f.FieldType == typeof(string)) f.SetValue(c, string.Empty);
			else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
			else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
				f.SetValue(c, Activator.CreateInstance(f.FieldType));
		}
	}

	// pitch indices of a size on their rows: sharps share their natural's row
	public static Transform[] PitchRows(int size, Transform parent, AudioManager am)
	{
		// Sizes 15 and 20 have more pitch indices than their size, 26 and 35, the same counts
		// Create passes to Tones for aclips15 and aclips20. Sizes 30 and 33 have one index per
		// unit of size.
		int count = size == 15 ? 26 : size == 20 ? 35 : size;
		Transform[] rows = new Transform[count];
		// Starts at -1 so the first natural pitch gets row 0, at z 0.
		int row = -1;
		for (int p = 0; p < count; p++)
		{
			int natural = am.sharpTranslate(p, size);
			// When sharpTranslate returns p itself, the pitch opens a new row one RowSpacing
			// further along z. Otherwise it takes the position of its natural's row. rows[natural]
			// must already exist, so a natural needs a lower index than the pitches that share its
			// row. For example, if index 1 translates to 0, it sits at z 0 with index 0, and the
			// next natural, index 2, gets z 1.
			Vector3 position = natural == p ? new Vector3(0, 0, ++row * RowSpacing) : rows[natural].position;
			rows[p] = Obj("pitch" + size + "_" + p, parent, position);
		}
		return rows;
	}

	// a plain tone per pitch index, a semitone apart from middle C
	public static AudioClip[] Tones(int count, string prefix)
	{
		AudioClip[] clips = new AudioClip[count];
		for (int p = 0; p < count; p++)
		{
			// 11025 samples at 44100 Hz last a quarter of a second.
			float[] data = new float[11025];
			// Index 0 gives 261.63 Hz, and index 12 gives 261.63 × 2 = 523.26 Hz, one octave up.
			double hz = 261.63 * Math.Pow(2, p / 12.0);
			for (int i = 0; i < data.Length; i++)
				data[i] = (float)(0.5 * Math.Sin(2 * Math.PI * hz * i / 44100) * (1 - (double)i / data.Length));
			// A mono, non-streamed clip named with the prefix and index, such as "tone15_3".
			clips[p] = AudioClip.Create(prefix + p, data.Length, 1, 44100, false);
			clips[p].SetData(data, 0);
		}
		return clips;
	}

	void Create()
	{
		Rect full = new Rect(0, 0, 1, 1);
		// The TouchManager gets its own object; the component stored in tm.isenabled is later
		// added to this same object.
		GameObject tmGo = new GameObject("--TouchManager");
		TouchManager tm = touchManager = tmGo.AddComponent<TouchManager>();
		AudioManager am = audioManager = Obj("AudioManager", null, Vector3.zero, typeof(AudioManager), typeof(AudioSource)).GetComponent<AudioManager>();
		// Empty strings, arrays and lists go in before any references are wired, so the wiring
		// below is not overwritten.
		Serialized(tm);
		Serialized(am);
		tm.audioManager = am;
		am.touchManager = tm;
		am.myAudioSource = am.GetComponent<AudioSource>();

		// cameras, each over its own part of the world so raycasts stay apart
		tm.myCamera = Cam("MainCamera", new Vector3(15.7f, 50, 12), 10, new Rect(0, 0, 1, 0.85f), true);
		tm.myCamera.gameObject.AddComponent<AudioListener>();
		tm.saveaud = tm.myCamera.transform;
		tm.myCamera.gameObject.AddComponent<SaveAudio>();
		tm.reverb = tm.myCamera.gameObject.AddComponent<AudioReverbFilter>();
		// The strip camera covers the top 15% of the screen and the main camera the bottom 85%.
		// The piano camera shares the strip camera's band but starts disabled.
		tm.stripCamera = Cam("StripCamera", new Vector3(52.806f, 50, 12), 5.94f, new Rect(0, 0.85f, 1, 0.15f), true);
		tm.stripCamScript = tm.stripCamera.gameObject.AddComponent<StripCameraManager>();
		tm.zoomCamera = Cam("ZoomCamera", new Vector3(20, 40, 12), 4, new Rect(0.7f, 0, 0.3f, 0.3f), true);
		tm.zoomCameraPhone = Cam("ZoomCameraPhone", new Vector3(20, 40, 12), 4, full, false);
		tm.zoomCameraPhoneObjects = Obj("ZoomCameraPhoneObjects", null, Vector3.zero);
		tm.PhoneLayoutCamera = Cam("PhoneLayoutCamera", new Vector3(13.34f, 50, 12), 10, full, false);
		tm.TabletLayoutCamera = Cam("TabletLayoutCamera", new Vector3(13.34f, 50, 12), 10, full, false);
		tm.pianoCamera = Cam("PianoCamera", new Vector3(0, 50, -200), 10, new Rect(0, 0.85f, 1, 0.15f), false);
		tm.statusCamera = Cam("StatusCamera", new Vector3(0, 50, 200), 5, full, false);
		// The dialog cameras sit 1000 units apart along x, matching the x of the screens built for
		// them: alert 1000, help 2000, loader 4000, text entry 5000, browser 6000, share 7000,
		// player 8000. Each camera's rays reach only the buttons built at its own x. The status
		// and piano cameras are separated along z instead, at 200 and -200.
		tm.alertCamera = Cam("AlertCamera", new Vector3(1000, 50, 0), 10, full, false);
		tm.helpCamera = Cam("HelpCamera", new Vector3(2000, 50, 0), 10, full, false);
		tm.welcomeCamera = Cam("WelcomeCamera", new Vector3(3000, 50, 0), 10, full, false);
		tm.loadingCamera = Cam("LoadingCamera", new Vector3(4000, 50, 0), 10, full, false);
		tm.keyboardEntryCamera = Cam("KeyboardEntryCamera", new Vector3(5000, 50, 0), 10, full, false);
		tm.filebrowseEntryCamera = Cam("FileBrowseCamera", new Vector3(6000, 50, 0), 10, full, false);
		tm.sharingCamera = Cam("SharingCamera", new Vector3(7000, 50, 0), 10, full, false);
		tm.playerCamera = Cam("PlayerCamera", new Vector3(8000, 50, 0), 10, full, false);
		tm.optionsCamera = Cam("OptionsCamera", new Vector3(9000, 50, 0), 10, full, false);

		// the strip: note holder with the playhead, pitch rows per size, paper strips and lines
		tm.strip = Obj("Strip", null, new Vector3(3.756826f, 0, 0));
		am.strip = tm.strip;
		am.NoteIndicatorHolder = Obj("NoteIndicatorHolder", tm.strip, tm.strip.position);
		// The playhead target is a child of the note holder, so it moves when the holder moves.
		tm.timeLineTarget = Obj("TimeLineTarget", am.NoteIndicatorHolder, am.NoteIndicatorHolder.position + new Vector3(-1, 0.3f, 0));
		am.rotationMatch = Obj("RotationMatch", tm.strip, Vector3.zero);
		// Templates are placed 1000 units below, out of every camera's view. CreateStripLayout,
		// CreateFiles, CreateWeb and CreateBrowser find this holder with
		// GameObject.Find("Prefabs"), so it must exist before they run.
		Transform prefabs = Obj("Prefabs", null, new Vector3(0, -1000, 0));
		am.notePrefab = Shape("NotePrefab", prefabs, prefabs.position, new Vector3(0.8f, 0.1f, 0.8f), false);
		Shape("TopStripIndicator", am.notePrefab, prefabs.position, One, false);
		am.strippedPrefab = Shape("StrippedNotePrefab", prefabs, prefabs.position, new Vector3(0.8f, 0.1f, 0.8f), false);
		Shape("TopStripIndicator", am.strippedPrefab, prefabs.position, One, false);
		am.pitchNodesArray15 = PitchRows(15, Obj("PitchRows15", tm.strip, Vector3.zero), am);
		am.pitchNodesArray20 = PitchRows(20, Obj("PitchRows20", tm.strip, Vector3.zero), am);
		am.pitchNodesArray30 = PitchRows(30, Obj("PitchRows30", tm.strip, Vector3.zero), am);
		am.pitchNodesArray33 = PitchRows(33, Obj("PitchRows33", tm.strip, Vector3.zero), am);
		// Each size gets one tone per pitch index, the same count as the rows PitchRows made for
		// it.
		am.aclips15 = Tones(26, "tone15_");
		am.aclips20 = Tones(35, "tone20_");
		am.aclips30 = Tones(30, "tone30_");
		am.aclips33 = Tones(33, "tone33_");
		tm.bgColor = new Color[] { new Color(0.2f, 0.6f, 0.9f), new Color(0.9f, 0.5f, 0.2f) };
		tm.stripColor = new Color[] { Color.white, new Color(1f, 0.95f, 0.8f) };
		foreach (int size in Sizes)
		{
			// All four paper strips are made at the same place and size, 105.612 wide and centred
			// at x 52.806.
			GameObject paper = Shape("PaperStrip_" + size, tm.strip, new Vector3(52.806f, -0.1f, 8), new Vector3(105.612f, 0.1f, 16), false).gameObject;
			GameObject hinges = Obj("PaperStrip_" + size + "EdgeHinges", tm.strip, Vector3.zero).gameObject;
			// Reflection by name: for size 15 this sets TouchManager.PaperStrip_15 and
			// PaperStrip_15EdgeHinges.
			typeof(TouchManager).GetField("PaperStrip_" + size).SetValue(tm, paper);
			typeof(TouchManager).GetField("PaperStrip_" + size + "EdgeHinges").SetValue(tm, hinges);
			Transform mainLines = Obj("verts_" + size + "_main", tm.strip, Vector3.zero);
			Transform zoomLines = Obj("verts_" + size + "_zoom", tm.strip, Vector3.zero);
			for (int v = 0; v < 13; v++)
			{
				Shape("line", mainLines, new Vector3(v * 8.124f, 0, 8), One, false);
				Shape("line", zoomLines, new Vector3(v * 8.124f, 0, 8), One, false);
			}
			typeof(TouchManager).GetField("verts_" + size + "_main_parent").SetValue(tm, mainLines);
			typeof(TouchManager).GetField("verts_" + size + "_zoom_parent").SetValue(tm, zoomLines);
		}
		// Needs PaperStrip_30, which the loop above sets by reflection.
		tm.PaperStrip_30Letters_Old = new GameObject[] { Obj("Letters30Old", tm.PaperStrip_30.transform, Vector3.zero).gameObject };
		tm.PaperStrip_30Letters_New = new GameObject[] { Obj("Letters30New", tm.PaperStrip_30.transform, Vector3.zero).gameObject };

		// toolbar buttons: every button transform the TouchManager holds gets a UIButton
		Transform toolbar = Obj("Toolbar", null, new Vector3(0, 0, -100));
		int b = 0;
		foreach (FieldInfo f in typeof(TouchManager).GetFields())
			if (f.FieldType == typeof(Transform) && (f.Name.EndsWith("Button") || f.Name == "ScrubBar" || f.Name == "TempoSpinner" || f.Name == "PianoMode" || f.Name == "ExtendStrip" || f.Name == "ReduceStrip"))
			{
				// Buttons are laid out 3 units apart along x, in the order GetFields returns the
				// fields.
				Transform button = Shape(f.Name, toolbar, new Vector3(b++ * 3, 0, -100), One, true);
				button.gameObject.AddComponent<UIButton>();
				f.SetValue(tm, button);
			}
		tm.PlayBackValue = Text("PlayBackValue", toolbar, Vector3.zero);
		tm.PlayBackValue_phone = Text("PlayBackValue_phone", toolbar, Vector3.zero);

		// status message plane
		tm.statusPlane = Shape("StatusPlane", null, new Vector3(0, 0, 210), new Vector3(20, 1, 2), false);
		tm.statusText = Text("StatusText", tm.statusPlane, tm.statusPlane.position);
		tm.statusOnscreen = Obj("StatusOnscreen", null, new Vector3(0, 0, 204));
		tm.statusOffscreen = Obj("StatusOffscreen", null, new Vector3(0, 0, 210));

		// piano keyboard
		PianoManager pm = pianoManager = Obj("Piano", null, new Vector3(0, 0, -200), typeof(PianoManager)).GetComponent<PianoManager>();
		Serialized(pm);
		tm.pianoManager = pm;
		pm.audioManager = am;
		pm.whichCamera = tm.pianoCamera;
		pm.keyHolder = Obj("KeyHolder", pm.transform, new Vector3(0, 0, -200));
		// Both key templates get a collider and PianoKeyData, but only the white key has a Label
		// child.
		pm.whiteKeyPrefab = Shape("WhiteKeyPrefab", prefabs, prefabs.position, new Vector3(1, 1, 6), true);
		pm.whiteKeyPrefab.gameObject.AddComponent<PianoKeyData>();
		Text("Label", pm.whiteKeyPrefab, prefabs.position);
		pm.blackKeyPrefab = Shape("BlackKeyPrefab", prefabs, prefabs.position, new Vector3(1, 1, 4), true);
		pm.blackKeyPrefab.gameObject.AddComponent<PianoKeyData>();
		pm.blackKeyEnabled = new Material();
		pm.blackKeyDisabled = new Material();

		// alert dialog: three buttons, each a collider on layer 13 under its AlertButtonScript
		AlertManager al = alertManager = Obj("AlertDialog", null, new Vector3(1000, 0, 0), typeof(AlertManager)).GetComponent<AlertManager>();
		tm.alertManager = al;
		al.touchManager = tm;
		al.titleText = Text("Title", al.transform, new Vector3(1000, 0, 5));
		al.bodyText0 = Text("Body0", al.transform, new Vector3(1000, 0, 3));
		al.bodyText1 = Text("Body1", al.transform, new Vector3(1000, 0, 1));
		// Three buttons at x 994, 1000 and 1006. Only buttons 0 and 1 get a go field, so
		// AlertManager.init switches those two on, and button 2 stays as built.
		for (int i = 0; i < 3; i++)
		{
			TextMesh text;
			// Names and labels start empty. A click on a button with an empty name writes an empty
			// alertResult.
			Transform go = Button("button" + i, string.Empty, string.Empty, al.transform, new Vector3(994 + 6 * i, 0, -5), out text);
			typeof(AlertManager).GetField("button" + i).SetValue(al, go.GetComponent<AlertButtonScript>());
			typeof(AlertManager).GetField("button" + i + "txt").SetValue(al, text);
			typeof(AlertManager).GetField("button" + i + "_border").SetValue(al, Shape("border", go, go.position, One, false).GetComponent<MeshRenderer>());
			if (i < 2) typeof(AlertManager).GetField("button" + i + "go").SetValue(al, go.gameObject);
		}

		// Runs after the toolbar loop, because it copies ExtendStrip and ReduceStrip, and after
		// the Prefabs holder exists.
		CreateStripLayout();

		// licence check
		tm.isenabled = tmGo.AddComponent<hl>();
		tm.isenabled.touchManager = tm;
		CreateImage();
		CreateFiles();
		CreateWeb();
		CreateBrowser();
	}

	// the strip-server client (its address set by the start), the link entry, the share screen
	// (strip texts, the link, Done and Cancel), the help screen (Close) and the player (pins, Play,
	// Edit in its group, Close); buttons are colliders on layer 13 under their AlertButtonScript
	void CreateWeb()
	{
		TouchManager tm = touchManager;
		AudioManager am = audioManager;
		TextMesh text;
		Func<string, string, Transform, Vector3, Transform> button = (name, label, parent, position) =>
			Button(parent.name.Replace("Screen", "") + label + "Button", name, label, parent, position, out text);
		// Serialized leaves serverURL as ""; Program sets the real address after Build returns.
		am.databaseAccess = Obj("DatabaseAccess", null, Vector3.zero, typeof(DatabaseAccess)).GetComponent<DatabaseAccess>();
		Serialized(am.databaseAccess);
		tm.urlhandler = Obj("URLHandler", null, Vector3.zero, typeof(URLHandler)).GetComponent<URLHandler>();
		tm.urlhandler.touchManager = tm;

		// The share, help and player scripts each live on their screen's camera object, while
		// their visible objects sit at that camera's x.
		SocialManager sm = tm.sharingCamera.gameObject.AddComponent<SocialManager>();
		Serialized(sm);
		sm.touchManager = tm;
		sm.audioManager = am;
		Transform share = Obj("ShareScreen", null, new Vector3(7000, 0, 0));
		sm.titleText = Text("Title", share, new Vector3(7000, 0, 6));
		sm.creditsText = Text("Credits", share, new Vector3(7000, 0, 4));
		sm.linkText = Text("Link", share, new Vector3(7000, 0, 1));
		sm.doneButton = button("Done", "Done", share, new Vector3(7003, 0, -5)).gameObject;
		// Cancel is not stored in any field; it is found by raycast and answers with its
		// buttonName.
		button("Cancel", "Cancel", share, new Vector3(6997, 0, -5));

		HelpManager hm = tm.helpManager = tm.helpCamera.gameObject.AddComponent<HelpManager>();
		hm.touchManager = tm;
		Transform help = Obj("HelpScreen", null, new Vector3(2000, 0, 0));
		Text("HelpText", help, new Vector3(2000, 0, 4)).text = "Click the strip to place a note, drag to move it; the toolbar plays, saves, exports and shares the strip.";
		hm.versionText = Text("Version", help, new Vector3(2000, 0, 7));
		button("Close", "Close", help, new Vector3(2000, 0, -7));

		PlayerCameraScript pc = tm.playerCameraScript = tm.playerCamera.gameObject.AddComponent<PlayerCameraScript>();
		Serialized(pc);
		pc.touchManager = tm;
		pc.audioManager = am;
		Transform player = Obj("PlayerScreen", null, new Vector3(8000, 0, 0));
		pc.titleText = Text("Title", player, new Vector3(8000, 0, 8));
		pc.creditsText = Text("Credits", player, new Vector3(8000, 0, 7));
		pc.pinHolder = Obj("Pins", player, new Vector3(7988, 0, -4));
		pc.pinPrefab = Shape("PinPrefab", GameObject.Find("Prefabs").transform, new Vector3(0, -1000, 0), new Vector3(0.3f, 0.3f, 0.3f), false);
		button("Play", "Play", player, new Vector3(7994, 0, -8));
		// Program checks editButton with activeInHierarchy, so switching off either EditGroup or
		// the button itself hides Edit.
		pc.editButton = button("DoEdit", "Edit", Obj("EditGroup", player, new Vector3(8000, 0, -8)), new Vector3(8000, 0, -8));
		pc.closeButton = button("DoClose", "Close", player, new Vector3(8006, 0, -8));
	}

	// the strip's end pieces per size (base grid end, extra columns, lines), its touch area and
	// background, the extend/reduce buttons, note colours, strip texts
	void CreateStripLayout()
	{
		TouchManager tm = touchManager;
		AudioManager am = audioManager;
		Transform prefabs = GameObject.Find("Prefabs").transform;
		float x0 = tm.strip.position.x;
		// Snapping is switched on for the AudioManager here.
		am.DoSnap = true;
		tm.verticalPrefab = Shape("VerticalPrefab", prefabs, prefabs.position, One, false);
		foreach (int size in Sizes)
		{
			// For size 15 the end is x0 + 26 × 4.062 = x0 + 105.612, the paper width. For the
			// other sizes it is x0 + 46.5 × 2.2674515, about x0 + 105.436.
			float end = x0 + (size == 15 ? 26 * 4.062f : 46.5f * 2.2674515f);
			float column = size == 15 ? tm.increment15 : tm.increment20;
			// The last item is centred half a column left of the end, so its right edge sits on
			// the end. The extras holder is centred half a column right of the end, so extra
			// columns start at that edge. Size 15 uses increment15 for the column width; the other
			// three use increment20.
			Transform last = Shape("last" + size + "item", tm.strip, new Vector3(end - column / 2, 0, 8), new Vector3(column, 0.1f, 16), false);
			Transform note = Obj("ExtraColumn" + size, prefabs, prefabs.position);
			Shape("column", note, prefabs.position, new Vector3(column, 0.1f, 16), false);
			Transform holder = Obj("ExtrasHolder" + size, tm.strip, new Vector3(end + column / 2, 0, 8));
			Transform lineStart = Obj("VerticalStart" + size, tm.strip, new Vector3(end, 0, 8));
			// Centred at x0 + 52.8 with width 105.6, so the touch box spans x0 to x0 + 105.6.
			BoxCollider touch = Obj("NotesTouch" + size, tm.strip, new Vector3(x0 + 52.8f, 0, 8), typeof(BoxCollider)).GetComponent<BoxCollider>();
			touch.size = new Vector3(105.6f, 1, 16);
			string name = size == 15 ? "Fifteen" : size == 20 ? "Twenty" : size == 30 ? "Thirty" : "ThirtyThree";
			typeof(TouchManager).GetField(name + "NotePrefab").SetValue(tm, note);
			typeof(TouchManager).GetField(name + "ExtrasHolder").SetValue(tm, holder);
			typeof(TouchManager).GetField("last" + size + "item").SetValue(tm, last);
			typeof(TouchManager).GetField("verticalPrefabRotationMatcher" + size).SetValue(tm, lineStart);
			typeof(TouchManager).GetField("notesTouch" + size).SetValue(tm, touch);
		}
		tm.leftResizingExtent = Obj("LeftResizingExtent", tm.strip, new Vector3(x0 - 2, 0, 8));
		tm.leftResizingExtentNotes = Obj("LeftResizingExtentNotes", tm.strip, new Vector3(x0, 0, 8));
		// The background is 2 units wider and longer than the touch area and sits at y -0.2, below
		// the paper at -0.1.
		tm.stripBGElements = new Transform[] { Shape("StripBackground", tm.strip, new Vector3(x0 + 52.8f, -0.2f, 8), new Vector3(107.6f, 0.1f, 18), false) };
		tm.extendButtonTrans = tm.ExtendStrip;
		tm.reduceButtonTrans = tm.ReduceStrip;
		tm.timelineTop = new Transform[] { Shape("TimelineTop", tm.timeLineTarget, tm.timeLineTarget.position, One, false) };
		tm.whiteTimeline = new Material();
		tm.blackTimeline = new Material();
		am.stripName = Text("StripName", tm.strip, tm.strip.position);
		am.stripAuthor = Text("StripAuthor", tm.strip, tm.strip.position);
		am.stripContact = Text("StripContact", tm.strip, tm.strip.position);
		am.stripInfo = Text("StripInfo", tm.strip, tm.strip.position);
	}

	// plain placeholder art of the sizes the strip image reads, and the
	// PDF writer
	void CreateImage()
	{
		AudioManager am = audioManager;
		am.circleTex = Fill(13, 13, Color.black);
		am.circleTexHole = Fill(13, 13, Color.grey);
		am.arrowForStrip = new Texture2D(60, 31);
		am.instructions_15 = new Texture2D(120, 240);
		am.instructions_20 = new Texture2D(70, 400);
		am.stripnumbers = new Texture2D(70, 13);
		am.writpdf = Obj("PDFWriter", null, Vector3.zero, typeof(writePDF)).GetComponent<writePDF>();
	}

	public static Texture2D Fill(int w, int h, Color c)
	{
		// Fill sets each pixel one at a time, so a 13 by 13 texture takes 169 SetPixel calls.
		Texture2D t = new Texture2D(w, h);
		for (int x = 0; x < w; x++)
			for (int y = 0; y < h; y++)
				t.SetPixel(x, y, c);
		return t;
	}

	// the text-entry dialog (OK and Cancel buttons), and the loader screen: the strip-row prefab
	// (name, date and a hit area), the holder the rows go under, the Cancel, AutoSave, Load and
	// Preview buttons above the rows, and the file count
	void CreateFiles()
	{
		TouchManager tm = touchManager;
		Transform prefabs = GameObject.Find("Prefabs").transform;
		KeyboardEntryManager ke = tm.keyboardEntryManager = Obj("KeyboardEntryDialog", null, new Vector3(5000, 0, 0), typeof(KeyboardEntryManager)).GetComponent<KeyboardEntryManager>();
		Serialized(ke);
		tm.keyboardEntryDialog = ke.transform;
		ke.touchManager = tm;
		ke.titleText = Text("Title", ke.transform, new Vector3(5000, 0, 5));
		ke.entryText = Text("Entry", ke.transform, new Vector3(5000, 0, 2));
		string[] entryButtons = { "OK", "Cancel" };
		for (int i = 0; i < 2; i++)
		{
			TextMesh text;
			// OK is placed at x 5003 and Cancel at 4997. Neither is stored; both are found by
			// raycast and answer with their names.
			Button(entryButtons[i] + "Button", entryButtons[i], entryButtons[i], ke.transform, new Vector3(5003 - 6 * i, 0, -5), out text);
		}

		tm.LoadDialog = Obj("LoadDialog", null, new Vector3(4000, 0, 0), typeof(ManageLoaderStrips));
		ManageLoaderStrips ml = tm.manageLoaderStrips = tm.LoadDialog.GetComponent<ManageLoaderStrips>();
		Serialized(ml);
		ml.touchManager = tm;
		ml.stripHolder = Obj("LoaderStrips", tm.LoadDialog, new Vector3(4000, 0, 7));
		tm.fileLoadPrefab = Obj("FileLoadPrefab", prefabs, prefabs.position, typeof(FileLoadScript));
		// The row's hit area is on layer 13 with SetVColor, like a dialog button, and is a direct
		// child of the row template.
		Transform rowHit = Shape("hit", tm.fileLoadPrefab, prefabs.position, new Vector3(24, 1, 1.6f), true);
		rowHit.gameObject.layer = 13;
		rowHit.gameObject.AddComponent<SetVColor>();
		Text("FileName", tm.fileLoadPrefab, prefabs.position + new Vector3(-6, 0, 0));
		Text("FileDate", tm.fileLoadPrefab, prefabs.position + new Vector3(6, 0, 0));
		string[] loaderButtons = { "cancel", "autoload", "total", "load", "preview" };
		// The "total" entry has an empty name and label. Its button object holds the file count
		// text made below.
		string[] loaderButtonNames = { "Cancel", "AutoSave", "", "Load", "Preview" };
		for (int i = 0; i < loaderButtons.Length; i++)
		{
			TextMesh text;
			// The five loader buttons sit at x 3988 to 4012, 6 apart, and each is stored by
			// reflection in loading_<name>button.
			Transform go = Button("loading_" + loaderButtons[i] + "button", loaderButtonNames[i], loaderButtonNames[i], tm.LoadDialog, new Vector3(3988 + 6 * i, 1, -8.5f), out text);
			typeof(TouchManager).GetField("loading_" + loaderButtons[i] + "button").SetValue(tm, go);
		}
		tm.fileCount = Text("FileCount", tm.loading_totalbutton, tm.loading_totalbutton.position);
		FileLoadCameraScript fl = tm.filloadscript = tm.loadingCamera.gameObject.AddComponent<FileLoadCameraScript>();
		Serialized(fl);
		fl.touchManager = tm;
		fl.turnOffLoaderButtons();
	}

	// the MIDI file browser under the file-browse camera: its canvas in screen pixels (the marker
	// the list starts below, the panel the rows go under, the path field), the folder and file row
	// prefabs (a row-sized rect and a label), the Cancel and OK buttons (colliders on layer 13 under
	// their AlertButtonScript, the middle one hidden), and the web bridge with the folder plug-in
	void CreateBrowser()
	{
		TouchManager tm = touchManager;
		Transform prefabs = GameObject.Find("Prefabs").transform;
		BrowserEntryManager be = tm.browserEntryManager = Obj("FileBrowser", null, new Vector3(6000, 0, 0), typeof(BrowserEntryManager)).GetComponent<BrowserEntryManager>();
		Serialized(be);
		be.touchManager = tm;
		be.alertCamera = tm.filebrowseEntryCamera;
		be.canvas = Obj("BrowserCanvas", null, Vector3.zero, typeof(RectTransform)).GetComponent<RectTransform>();
		be.browserPanel = Obj("BrowserPanel", be.canvas, Vector3.zero);
		// populateList hides the rows past an extent it works out from this rect and the list's
		// top, so the rect reaches below the screen for a full list to show
		be.uponedir = Obj("ListTop", be.browserPanel, new Vector3(512, 700, 0), typeof(RectTransform)).GetComponent<RectTransform>();
		// The rect's bottom lies at 700 - 1100 = -400 in canvas pixels, below the screen's bottom
		// edge at 0.
		be.uponedir.rect = new Rect(-200, -1100, 400, 1100);
		be.uitext = Obj("PathField", be.canvas, new Vector3(512, 120, 0), typeof(UnityEngine.UI.InputField)).GetComponent<UnityEngine.UI.InputField>();
		Type[] rows = { typeof(DirectoryEntryManager), typeof(FileEntryManager) };
		for (int i = 0; i < 2; i++)
		{
			// Each row template gets a RectTransform and its entry component. Both entry classes
			// are expected to have the browserEntryManager and label fields set just below.
			RectTransform row = Obj(rows[i].Name + "Row", prefabs, prefabs.position, typeof(RectTransform), rows[i]).GetComponent<RectTransform>();
			row.rect = new Rect(-200, -13.25f, 400, 26.5f);
			rows[i].GetField("browserEntryManager").SetValue(row.GetComponent(rows[i]), be);
			rows[i].GetField("label").SetValue(row.GetComponent(rows[i]), Text("Label", row, row.position));
			if (i == 0) be.directoryPrefab = row; else be.filePrefab = row;
		}
		string[] names = { "Cancel", "Open", "OK" };
		be.vectorButtonList = new TriggerVectorRedraw[3];
		for (int i = 0; i < 3; i++)
		{
			TextMesh label;
			// Cancel, Open and OK are placed at x 5994, 6000 and 6006; Open is hidden once the
			// loop is done.
			Transform go = Button("button" + i, names[i], names[i], be.transform, new Vector3(5994 + 6 * i, 0, -8), out label);
			SetVColor hitColor = null;
			// Picks the hit child that Button gives a SetVColor. If Button stopped adding one,
			// hitColor would stay null and the next lines would throw.
			foreach (Transform child in go) if (child.GetComponent<SetVColor>()) hitColor = child.GetComponent<SetVColor>();
			typeof(BrowserEntryManager).GetField("button" + i + "v").SetValue(be, hitColor);
			be.vectorButtonList[i] = hitColor.gameObject.AddComponent<TriggerVectorRedraw>();
			typeof(BrowserEntryManager).GetField("button" + i).SetValue(be, go.GetComponent<AlertButtonScript>());
			typeof(BrowserEntryManager).GetField("button" + i + "txt").SetValue(be, label);
			typeof(BrowserEntryManager).GetField("button" + i + "go").SetValue(be, go.gameObject);
			typeof(BrowserEntryManager).GetField("button" + i + "_border").SetValue(be, Shape("border", go, go.position, One, false).GetComponent<MeshRenderer>());
		}
		be.button1go.SetActive(false);

		tm.webBridge = Obj("WebBridge", null, Vector3.zero, typeof(WebBridge)).GetComponent<WebBridge>();
		tm.webBridge.wb = new electric.crafts.file.FolderReader();
		tm.webBridge.browserEntryManager = be;
	}

	// a click: press and release on the object, one frame each
	public static void Click(Camera cam, Transform target)
	{
		// The target's world position is turned into a screen point through the camera that shows
		// it, so the press lands where that camera draws the object.
		Engine.SetMousePosition(cam.WorldToScreenPoint(target.position));
		Engine.MouseDown(0);
		Engine.Frame();
		// The press and the release are in separate frames. AlertButtonScript.clicked records the
		// button under the press in one frame and answers only if the release in the next frame
		// hits that same button.
		Engine.MouseUp(0);
		Engine.Frame();
	}

	// runs a coroutine of the program to its end (with a frame cap)
	public void Run(IEnumerator routine, int maxFrames)
	{
		bool done = false;
		// The tracking coroutine runs on the TouchManager. RunUntil stops at whichever comes
		// first, done or maxFrames.
		touchManager.StartCoroutine(Track(routine, () => done = true));
		Engine.RunUntil(() => done, maxFrames);
	}

	// runs the routine, then says it has finished
	public static IEnumerator Track(IEnumerator routine, Action finished)
	{
		// Yielding the routine runs it as a nested coroutine, so finished runs once, only after
		// the routine ends. PlayLink in Program waits on this flag to know the player has loaded.
		yield return routine;
		finished();
	}
}
