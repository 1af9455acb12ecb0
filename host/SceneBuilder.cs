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
	public TouchManager touchManager;
	public AudioManager audioManager;
	public PianoManager pianoManager;
	public AlertManager alertManager;

	public const float RowSpacing = 1f;		//world z between two pitch rows
	static readonly Vector3 One = new Vector3(1, 1, 1);
	static readonly int[] Sizes = { 15, 20, 30, 33 };

	public static SceneBuilder Build()
	{
		Engine.Reset();
		Screen.SetResolution(1024, 768, false);
		TouchManager.currentStripSize = 15;
		TouchManager.alertResult = TouchManager.keyboardEntryResult = TouchManager.pickedFilename = string.Empty;
		SceneBuilder s = new SceneBuilder();
		s.Create();
		return s;
	}

	// an object with its components, under a parent, at a world position
	public static Transform Obj(string name, Transform parent, Vector3 position, params Type[] components)
	{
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
		t.GetComponent<MeshFilter>().mesh = new Mesh { vertices = new Vector3[4] };
		if (collider) t.gameObject.AddComponent<BoxCollider>();
		return t;
	}

	public static TextMesh Text(string name, Transform parent, Vector3 position)
	{
		return Obj(name, parent, position, typeof(TextMesh)).GetComponent<TextMesh>();
	}

	// orthographic camera looking down, covering a viewport rect of the screen
	public static Camera Cam(string name, Vector3 position, float size, Rect rect, bool enabled)
	{
		Camera cam = Obj(name, null, position, typeof(Camera)).GetComponent<Camera>();
		cam.orthographicSize = size;
		cam.rect = rect;
		cam.enabled = enabled;
		return cam;
	}

	// what the engine's scene loading does: serialized lists and arrays start empty, strings ""
	public static void Serialized(Component c)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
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
		int count = size == 15 ? 26 : size == 20 ? 35 : size;
		Transform[] rows = new Transform[count];
		int row = -1;
		for (int p = 0; p < count; p++)
		{
			int natural = am.sharpTranslate(p, size);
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
			float[] data = new float[11025];
			double hz = 261.63 * Math.Pow(2, p / 12.0);
			for (int i = 0; i < data.Length; i++)
				data[i] = (float)(0.5 * Math.Sin(2 * Math.PI * hz * i / 44100) * (1 - (double)i / data.Length));
			clips[p] = AudioClip.Create(prefix + p, data.Length, 1, 44100, false);
			clips[p].SetData(data, 0);
		}
		return clips;
	}

	void Create()
	{
		Rect full = new Rect(0, 0, 1, 1);
		GameObject tmGo = new GameObject("--TouchManager");
		TouchManager tm = touchManager = tmGo.AddComponent<TouchManager>();
		AudioManager am = audioManager = Obj("AudioManager", null, Vector3.zero, typeof(AudioManager), typeof(AudioSource)).GetComponent<AudioManager>();
		Serialized(tm);
		Serialized(am);
		tm.audioManager = am;
		am.touchManager = tm;
		am.myAudioSource = am.GetComponent<AudioSource>();

		// cameras, each over its own part of the world so raycasts stay apart
		tm.myCamera = Cam("MainCamera", new Vector3(20, 50, 12), 10, new Rect(0, 0, 1, 0.85f), true);
		tm.myCamera.gameObject.AddComponent<AudioListener>();
		tm.stripCamera = Cam("StripCamera", new Vector3(52.806f, 50, 12), 5.94f, new Rect(0, 0.85f, 1, 0.15f), true);
		tm.stripCamScript = tm.stripCamera.gameObject.AddComponent<StripCameraManager>();
		tm.zoomCamera = Cam("ZoomCamera", new Vector3(20, 40, 12), 4, new Rect(0.7f, 0, 0.3f, 0.3f), true);
		tm.zoomCameraPhone = Cam("ZoomCameraPhone", new Vector3(20, 40, 12), 4, full, false);
		tm.zoomCameraPhoneObjects = Obj("ZoomCameraPhoneObjects", null, Vector3.zero);
		tm.PhoneLayoutCamera = Cam("PhoneLayoutCamera", new Vector3(20, 50, 12), 10, full, false);
		tm.TabletLayoutCamera = Cam("TabletLayoutCamera", new Vector3(20, 50, 12), 10, full, false);
		tm.pianoCamera = Cam("PianoCamera", new Vector3(0, 50, -200), 10, new Rect(0, 0.85f, 1, 0.15f), false);
		tm.statusCamera = Cam("StatusCamera", new Vector3(0, 50, 200), 5, full, false);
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
		tm.strip = Obj("Strip", null, Vector3.zero);
		am.strip = tm.strip;
		am.NoteIndicatorHolder = Obj("NoteIndicatorHolder", tm.strip, Vector3.zero);
		tm.timeLineTarget = Obj("TimeLineTarget", am.NoteIndicatorHolder, new Vector3(-1, 0.3f, 0));
		am.rotationMatch = Obj("RotationMatch", tm.strip, Vector3.zero);
		Transform prefabs = Obj("Prefabs", null, new Vector3(0, -1000, 0));
		am.notePrefab = Shape("NotePrefab", prefabs, prefabs.position, new Vector3(0.8f, 0.1f, 0.8f), false);
		Shape("TopStripIndicator", am.notePrefab, prefabs.position, One, false);
		am.strippedPrefab = Shape("StrippedNotePrefab", prefabs, prefabs.position, new Vector3(0.8f, 0.1f, 0.8f), false);
		Shape("TopStripIndicator", am.strippedPrefab, prefabs.position, One, false);
		am.pitchNodesArray15 = PitchRows(15, Obj("PitchRows15", tm.strip, Vector3.zero), am);
		am.pitchNodesArray20 = PitchRows(20, Obj("PitchRows20", tm.strip, Vector3.zero), am);
		am.pitchNodesArray30 = PitchRows(30, Obj("PitchRows30", tm.strip, Vector3.zero), am);
		am.pitchNodesArray33 = PitchRows(33, Obj("PitchRows33", tm.strip, Vector3.zero), am);
		am.aclips15 = Tones(26, "tone15_");
		am.aclips20 = Tones(35, "tone20_");
		am.aclips30 = Tones(30, "tone30_");
		am.aclips33 = Tones(33, "tone33_");
		tm.bgColor = new Color[] { new Color(0.2f, 0.6f, 0.9f), new Color(0.9f, 0.5f, 0.2f) };
		tm.stripColor = new Color[] { Color.white, new Color(1f, 0.95f, 0.8f) };
		foreach (int size in Sizes)
		{
			GameObject paper = Shape("PaperStrip_" + size, tm.strip, new Vector3(52.806f, -0.1f, 8), new Vector3(105.612f, 0.1f, 16), false).gameObject;
			GameObject hinges = Obj("PaperStrip_" + size + "EdgeHinges", tm.strip, Vector3.zero).gameObject;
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
		tm.PaperStrip_30Letters_Old = new GameObject[] { Obj("Letters30Old", tm.PaperStrip_30.transform, Vector3.zero).gameObject };
		tm.PaperStrip_30Letters_New = new GameObject[] { Obj("Letters30New", tm.PaperStrip_30.transform, Vector3.zero).gameObject };

		// toolbar buttons: every button transform the TouchManager holds gets a UIButton
		Transform toolbar = Obj("Toolbar", null, new Vector3(0, 0, -100));
		int b = 0;
		foreach (FieldInfo f in typeof(TouchManager).GetFields())
			if (f.FieldType == typeof(Transform) && (f.Name.EndsWith("Button") || f.Name == "ScrubBar" || f.Name == "TempoSpinner" || f.Name == "PianoMode" || f.Name == "ExtendStrip" || f.Name == "ReduceStrip"))
			{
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
		for (int i = 0; i < 3; i++)
		{
			Transform go = Obj("button" + i, al.transform, new Vector3(994 + 6 * i, 0, -5), typeof(AlertButtonScript));
			Transform hit = Shape("hit", go, go.position, new Vector3(4, 1, 2), true);
			hit.gameObject.layer = 13;
			hit.gameObject.AddComponent<SetVColor>();
			typeof(AlertManager).GetField("button" + i).SetValue(al, go.GetComponent<AlertButtonScript>());
			typeof(AlertManager).GetField("button" + i + "txt").SetValue(al, Text("text", go, go.position));
			typeof(AlertManager).GetField("button" + i + "_border").SetValue(al, Shape("border", go, go.position, One, false).GetComponent<MeshRenderer>());
			if (i < 2) typeof(AlertManager).GetField("button" + i + "go").SetValue(al, go.gameObject);
		}

		// licence check
		tm.isenabled = tmGo.AddComponent<hl>();
		tm.isenabled.touchManager = tm;
	}

	// a click: press and release on the object, one frame each
	public static void Click(Camera cam, Transform target)
	{
		Engine.SetMousePosition(cam.WorldToScreenPoint(target.position));
		Engine.MouseDown(0);
		Engine.Frame();
		Engine.MouseUp(0);
		Engine.Frame();
	}

	// runs a coroutine of the program to its end (with a frame cap)
	public void Run(IEnumerator routine, int maxFrames)
	{
		bool done = false;
		touchManager.StartCoroutine(Track(routine, () => done = true));
		Engine.RunUntil(() => done, maxFrames);
	}

	static IEnumerator Track(IEnumerator routine, Action finished)
	{
		yield return routine;
		finished();
	}
}
