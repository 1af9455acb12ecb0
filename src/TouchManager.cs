/*
 * Holds the shared state for the editor's touch and input handling: scene references to cameras,
 * buttons, strips, dialogs and prefabs, plus static settings and result strings that other code
 * reads. Awake builds the key-code table that countKeys polls, then switches off several cameras
 * and a phone zoom object. Start runs after Awake in Unity's order; it caches button components
 * into allButtons and then posts the version to the status display. Update copies the current
 * screen size into screenWidth and screenHeight every frame. The class is partial, so any other
 * declaration of TouchManager shares these same fields.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public partial class TouchManager : MonoBehaviour
{

/// <summary>
/// Static, so every instance and any other class read the same string. Start prefixes it with
/// "Version " for the status message, giving "Version 1.2.0".
/// </summary>
public static string version = "1.2.0";
public Camera linuxcam;
public int screenHeight;
public int screenWidth;
/// <summary>
/// Static fields keep their value for the whole session, including across scene reloads. Awake sets
/// this back to -1 each time a TouchManager wakes, so no earlier value carries over.
/// </summary>
public static float screenRatio = -1;
public static float worldUnit = 1;


private FlyOut saveflyout;
private FlyOut pasteflyout;
private FlyOut Utilsflyout;




/// <summary>
/// Static int settings like this one are shared by every TouchManager. Unlike public instance
/// fields, Unity does not serialize them, so this initializer is their real starting value.
/// </summary>
public static int allowNonMusicBoxNotes = 1;

/// <summary>
/// On a serialized public field the initializer is only a default. A value saved on the component
/// in the scene takes precedence, so editing 0.15f here does not change instances that already
/// exist.
/// </summary>
public float DualTouchDelay = 0.15f;
public float MarqueeDelay = 0.02f;

public static int highlightIllegalNotes = 1;
public static int playwhilescrubbing = 1;

public hl isenabled;

public static int snapDivider = 8;
public static int currentStripSize = 15;

/// <summary>
/// In this file only setScreenResState writes it. It starts at 0, the default for a static int,
/// until that method sets it to 1.
/// </summary>
public static int screenResState;

public KeyboardEntryManagerTest keyboardentrymanagertest;

/// <summary>
/// Only ever sets screenResState to 1. When useSmalScreenLayout holds any value other than 1, the
/// earlier value is left untouched rather than reset to 0, so switching away from the small layout
/// does not clear it by itself.
/// </summary>
public void setScreenResState()
{
if(useSmalScreenLayout == 1)  screenResState = 1;
}

	public bool isMacStore;


	public static bool IsRetinaClass;

/// <summary>
/// Awake fills this from every KeyCode value, and countKeys polls each entry in turn, so Awake must
/// have run before countKeys is called.
/// </summary>
public KeyCode[] validKeyCodes;
/// <summary>
/// These are fields rather than locals because Awake's duplicate pass uses them as its loop
/// counters. Once Awake returns, both hold validKeyCodes.Length.
/// </summary>
public int ki;
public int kj;
/// <summary>
/// countKeys resets this to an empty string on every call.
/// </summary>
public string currentkeys;

public Font largeMainFont;
public Font smallMainFont;
public Font largeMainFontBold;
public Font smallMainFontBold;
public Renderer[] fontReplacements;
public Renderer[] fontReplacementsSocial;
public Renderer[] fontReplacementsSocialBold;
public Renderer[] fontReplacementsAlert;
public Renderer[] fontReplacementsOptions;
public Renderer[] fontReplacementsOther;
public TextAsset[] fileToSave;
public TextAsset[] fileToSaveExtras;
/// <summary>
/// Private and not marked SerializeField, so Unity does not serialize it and 43 is always its
/// starting value. It must equal the number of transforms Start lists in allButtonTransforms. If it
/// is smaller, trailing buttons get no UIButton; if it is larger, the Start loop indexes past the
/// array.
/// </summary>
private int numbuttons = 43;
public float storedEdgePos;
public float zoomtransitionSpeed = 0.1f;
public bool isZoomCamStarting;
public bool isInStartFunction;
public string urlData;
public float phoneCamWidth;
public float tabletCamWidth;
public float zoomtabletCamWidth;

/// <summary>
/// HideInInspector hides the field in the Inspector, but it is still public and other code can
/// assign it.
/// </summary>
[HideInInspector]
public UIButton UIAddButton;
private UIButton UIMoveButton;
private UIButton UIDeleteButton;
private UIButton UIClearButton;
private UIButton UISaveButton;
private UIButton UILoadButton;
private UIButton UIUndoButton;
private UIButton UIRedoButton;
private UIButton UIPlayButton;
private UIButton UIRippleButton;
private UIButton UISnapButton;
private UIButton UIFollowButton;
private UIButton UIJustPlayVisSelectButton;
private UIButton UISpeedDownButton;
private UIButton UISpeedUpButton;
private UIButton UIActiveButton;
private UIButton UICopyButton;
private UIButton UIPasteButton;
private UIButton UIOptionsButton;
private UIButton UISaveLoadButton;
private UIButton UISaveAsButton;
private UIButton UIPastePlainButton;
private UIButton UIPasteRippleButton;
private UIButton UIRecordButton;
private UIButton UIRewindButton;
private UIButton UILoopButton;
private UIButton UIHelpButton;
private UIButton UIScrubButton;
private UIButton UITempoButton;
private UIButton UIShareButton;
private UIButton UIPlayerButton;
private UIButton UIUtilsButton;
private UIButton UIPNGButton;
private UIButton UIURLButton;
private UIButton UIUploadButton;
private UIButton UIMidiButton;
private UIButton UIMidiINButton;
private UIButton UITimeScaleButton;
private UIButton UIExtendStrip;
private UIButton UIReduceStrip;
private UIButton UIPianoMode;
public UIButton UISelectButton;
public UIButton UIClearSelectButton;
/// <summary>
/// Start builds this. Where a listed transform has no UIButton component, GetComponent returns
/// null, so that entry is null rather than absent.
/// </summary>
private UIButton[] allButtons;
private Transform[] allButtonTransforms;
private Transform[] allButtonTransforms_phone;

/// <summary>
/// HideInInspector fields are still serialized by Unity. A reference saved with the scene is kept,
/// but it cannot be seen or edited in the Inspector.
/// </summary>
[HideInInspector] public Transform ScrubBar;
[HideInInspector] public Transform AddButton;
[HideInInspector] public Transform MoveButton;
[HideInInspector] public Transform DeleteButton;
[HideInInspector] public Transform SelectButton;
[HideInInspector] public Transform ClearSelectButton;
[HideInInspector] public Transform PlayButton;
[HideInInspector] public Transform SaveButton;
[HideInInspector] public Transform LoadButton;
[HideInInspector] public Transform UndoButton;
[HideInInspector] public Transform RedoButton;
[HideInInspector] public Transform ClearButton;
[HideInInspector] public Transform RippleButton;
[HideInInspector] public Transform SnapButton;
[HideInInspector] public Transform FollowButton;
[HideInInspector] public Transform JustPlayVisButton;
[HideInInspector] public Transform SaveAsButton;
[HideInInspector] public Transform SaveLoadButton;
[HideInInspector] public Transform PastePlainButton;
[HideInInspector] public Transform PasteRippleButton;
[HideInInspector] public Transform CopyButton;
[HideInInspector] public Transform PasteButton;
[HideInInspector] public Transform OptionsButton;
[HideInInspector] public Transform ActiveButton;
[HideInInspector] public Transform HelpButton;
[HideInInspector] public Transform RecordButton;
[HideInInspector] public Transform RewindButton;
[HideInInspector] public Transform LoopButton;
[HideInInspector] public Transform AddButton_phone;
[HideInInspector] public Transform MoveButton_phone;
[HideInInspector] public Transform DeleteButton_phone;
[HideInInspector] public Transform SelectButton_phone;
[HideInInspector] public Transform ClearSelectButton_phone;
[HideInInspector] public Transform SaveButton_phone;
[HideInInspector] public Transform LoadButton_phone;
[HideInInspector] public Transform UndoButton_phone;
[HideInInspector] public Transform RedoButton_phone;
[HideInInspector] public Transform ClearButton_phone;
[HideInInspector] public Transform RippleButton_phone;
[HideInInspector] public Transform SnapButton_phone;
[HideInInspector] public Transform SaveAsButton_phone;
[HideInInspector] public Transform SaveLoadButton_phone;
[HideInInspector] public Transform PastePlainButton_phone;
[HideInInspector] public Transform PasteRippleButton_phone;
[HideInInspector] public Transform CopyButton_phone;
[HideInInspector] public Transform PasteButton_phone;
[HideInInspector] public Transform OptionsButton_phone;
[HideInInspector] public Transform ActiveButton_phone;
[HideInInspector] public Transform PlayButton_phone;
[HideInInspector] public Transform JustPlayVisButton_phone;
[HideInInspector] public Transform SpeedDownButton_phone;
[HideInInspector] public Transform SpeedUpButton_phone;
[HideInInspector] public Transform FollowButton_phone;
[HideInInspector] public Transform HelpButton_phone;
[HideInInspector] public Transform TempoSpinner;
[HideInInspector] public Transform TempoSpinner_phone;
[HideInInspector] public Transform ShareButton;
[HideInInspector] public Transform ShareButton_phone;
public Transform PlayerButton;
public Transform PlayerButton_phone;
public Transform PianoMode;
public Transform PianoMode_phone;
[HideInInspector] public Transform RecordButton_phone;
[HideInInspector] public Transform RewindButton_phone;
[HideInInspector] public Transform LoopButton_phone;
[HideInInspector] public Transform UtilsButton;
[HideInInspector] public Transform UtilsButton_phone;
public Transform PNGButton;
public Transform PNGButton_phone;
public Transform URLButton;
public Transform URLButton_phone;
public Transform UploadButton;
public Transform UploadButton_phone;
public Transform MidiButton;
public Transform MidiButton_phone;
public Transform MidiINButton;
public Transform MidiINButton_phone;
public Transform TimeScaleButton;
public Transform TimeScaleButton_phone;
public Transform ExtendStrip;
public Transform ReduceStrip;
[HideInInspector] public Transform SpeedDownButton;
[HideInInspector] public Transform SpeedUpButton;
[HideInInspector] public Transform playSpeedDot;

public FlyOut[] flyOuts;
public FlyOut[] flyOuts_phone;
public AudioManager audioManager;
public ManageLoaderStrips manageLoaderStrips;

/// <summary>
/// Counts the validKeyCodes entries that Input.GetKey reports as held this frame. A code that
/// appears several times in the table is counted once for each appearance, and an empty table
/// returns 0. The counter is the class field i, so calling this from inside another loop over i
/// would change that loop's counter.
/// </summary>
public int countKeys()
	{
	currentkeys = string.Empty;
	int keyCount = 0;
	for (i = 0; i < validKeyCodes.Length; i++)
		if (Input.GetKey(validKeyCodes[i]))
			keyCount++;
	return keyCount;
	}

public void Awake()
{
	// Enum.GetValues returns one entry per named member, so names that share a numeric value
	// appear as repeated values in the array.
	validKeyCodes = (KeyCode[])System.Enum.GetValues( typeof( KeyCode ) );
		//avoid duplicate keycodes:
		for (ki = 0; ki < validKeyCodes.Length; ki++)
		{
			// Compares every later entry with entry ki, which costs quadratic time once at
			// startup. Example: if entries 5 and 9 hold the same value, entry 5 is kept and entry
			// 9 becomes KeyCode.JoystickButton19.
			for (kj = ki + 1; kj < validKeyCodes.Length; kj++)
			{
				if(validKeyCodes[ki]==validKeyCodes[kj])
					validKeyCodes[kj]=KeyCode.JoystickButton19;
			}
		}

	screenRatio = -1;
	// Each of these references must be assigned in the scene. Reading .enabled through an
	// unassigned one throws, which stops Awake and skips every step after it.
	statusCamera.enabled=false;
	zoomCameraPhone.enabled=false;
	helpCamera.enabled =false;
	welcomeCamera.enabled = false;

	// SetActive(false) deactivates the GameObject, so it and all its children stop rendering and
	// updating until something activates it again.
	zoomCameraPhoneObjects.gameObject.SetActive(false);

}

/// <summary>
/// The private UIButton fields the code reads come from their button transforms, and allButtons
/// holds the UIButton of every button transform, in the order of the UIButton fields above.
/// </summary>
public void Start()
{
	// Only these seven get their own field here. Each one reads the component from its serialized
	// transform, so a missing transform throws before allButtons is built.
	UIPlayButton = PlayButton.GetComponent<UIButton>();
	UIRecordButton = RecordButton.GetComponent<UIButton>();
	UIFollowButton = FollowButton.GetComponent<UIButton>();
	UIJustPlayVisSelectButton = JustPlayVisButton.GetComponent<UIButton>();
	UIUtilsButton = UtilsButton.GetComponent<UIButton>();
	UIPasteButton = PasteButton.GetComponent<UIButton>();
	UISaveLoadButton = SaveLoadButton.GetComponent<UIButton>();
	// Position in this list is the index into allButtons. The order matches the UIButton field
	// declarations, and its 43 entries must agree with numbuttons.
	allButtonTransforms = new Transform[] { AddButton, MoveButton, DeleteButton, ClearButton, SaveButton, LoadButton,
		UndoButton, RedoButton, PlayButton, RippleButton, SnapButton, FollowButton, JustPlayVisButton, SpeedDownButton,
		SpeedUpButton, ActiveButton, CopyButton, PasteButton, OptionsButton, SaveLoadButton, SaveAsButton, PastePlainButton,
		PasteRippleButton, RecordButton, RewindButton, LoopButton, HelpButton, ScrubBar, TempoSpinner, ShareButton,
		PlayerButton, UtilsButton, PNGButton, URLButton, UploadButton, MidiButton, MidiINButton, TimeScaleButton,
		ExtendStrip, ReduceStrip, PianoMode, SelectButton, ClearSelectButton };
	// The array is sized from numbuttons, not from allButtonTransforms.Length, so those two counts
	// must agree.
	allButtons = new UIButton[numbuttons];
	for (int b = 0; b < numbuttons; b++)
		allButtons[b] = allButtonTransforms[b].GetComponent<UIButton>();
	// This runs last, so the status message is posted only after every button component has been
	// cached.
	showStatus("Version " + version);
}

// PianoManager.LateUpdate compares these with its last build to rebuild the keys on a resize.
public void Update()
{
	// Screen.width and Screen.height are the current pixel dimensions. Reading them every frame
	// means a window resize shows up on the next Update.
	screenWidth = Screen.width;
	screenHeight = Screen.height;
}




public float beginTouchTime;
public float beginTouchTimeSingle;
public float beginTouchTimeSecondTouch;

public int numTouches;
public RaycastHit[] hits;
public Touch evt;
public int pageZoomFingerID0;
public int pageZoomFingerID1;
public Vector3 pageZoomStartPos0;
public Vector3 pageZoomStartPos1;
public float pageZoomStartDist;
public float pageZoomDist;
public Vector2 pageZoomCenter;
public Vector3 pageZoomCenterWorld;
public Touch evt0;
public Touch evt1;
public Vector3 mousePos;
public Vector3 startMoveTouchPos;
public Vector3 currentMoveTouchPos;
public Vector3 moveStripOffset;
public Vector3 startTouchPos;
public Vector3 startZoomPos;
public Camera myCamera;
public Camera zoomCamera;
public Camera zoomCameraPhone;
public Transform zoomCameraPhoneObjects;
public Camera zoomCameraSecondary;
public Camera zoomCameraTablet;
public Transform zoomCameraTabletObjects;
public Camera stripCamera;
public Camera stripCamera_tablet;
public Transform strip;
public Transform stripEdges;
private Ray ray;
private Ray rayPiano;
public bool MoveTimeline;
public bool MoveStrip;
public bool MoveStripB;
public bool NotesTouch;
public Transform timeLineTarget;
public Transform selectionStart;
public Transform selectionEnd;
public Transform selectionMiddle;
public bool AddMode;
public bool DeleteMode;
public bool SelectMode;
public bool MoveMode;
public bool didAddNote;
public bool didGrabNote;
public bool miniStripMode;
public bool AdjustPlaybackSpeed;
public Transform flyoutBase;
public Transform flyoutExtended;
public TextMesh PlayBackValue;
public TextMesh PlayBackValue_phone;
public Color baseButtonColor = Color.grey;
public Vector3 zoomCameraTarget;
public float zoomMatchSpeed = 7;
private int motionTypeValue;
private bool doingRipple;
private Note addedNote;
/// <summary>
/// Private and not marked SerializeField, so Unity leaves these lists null. Code must create them
/// before it adds to them.
/// </summary>
private List<Note> addedNotes;
private Note movedNote;
private List<Note> movedNotes;
private List<Note> deleteArray;
public Vector3 notePos;
/// <summary>
/// This one field is the loop counter for countKeys. Its value after any call is
/// validKeyCodes.Length.
/// </summary>
private int i;
private RaycastHit hit;
private RaycastHit linuxhit;
private string hitName;
private float originalBeatsValue;
private Camera touchCamera;
public bool RightSelectionHandleBegan;
public bool LeftSelectionHandleBegan;
public bool MiddleSelectionHandleBegan;
public bool pianoKeyboardInteractionEnabled;
public bool donePianoStuff;
public bool wasSelected;
public bool doingDelete;
public bool selectionActionIsValidNow;
private Vector3 mouseBeginPos;
private Vector3 WSelectionModeEndPoint;

public float stationeryTimer;
public bool doActiveButtonOperation;



public int stripIndex;

public GameObject hitKey;
public PianoKeyData pianoData;

public Vector3 touchPosAtMouseDown;


public float timelinemoverepeatdelaytimer;
public float notemoverepeatdelaytimer;

public string titleStringEdit;
public Rect textRectTitle;
public bool dofocushack;

public int keyCount;
public TextMesh feedbacktext;

public Vector3 lastMousePos;


public bool needsScrubTest;

public Camera statusCamera;
public Transform statusPlane;
public TextMesh statusText;
public bool isStatussing;
public Transform statusOffscreen;
public Transform statusOnscreen;
public static int statusID;

/// <summary>
/// Private and not serialized, so no scene value can override it: the initializer 2 is always the
/// value used at runtime.
/// </summary>
float scrubOnScreenOffset = 2;

public float stripPosTemp;

public Vector3 origstartTouchPos;


public Vector3 SelectionModeStartPoint;
public Vector3 SelectionModeEndPoint;
public float SelectionModeMiddleOffsetStart;
public float SelectionModeMiddleOffsetEnd;
public Vector3 SelectionModeMiddlePoint;
public int SelectionModeCurrentStep;





public bool didMouseDownOnStripTip;

public undoObject ActiveUndoObject;


public Transform saveaud;

public bool isWaitingForRecord;
/// <summary>
/// Public and serialized, so the value saved in the scene wins over this default.
/// </summary>
public float stripEndPosition = 106.6275f;

public bool timelinePlaying = false;
public bool timelinePreviewPlaying = false;
public bool doTimelinePlay = false;
public bool doTimelinePreviewPlay = false;


public string storedFileName = string.Empty;





public URLHandler urlhandler;

public bool isSavingMidi;
public bool isImportingMidi;


public bool doRecord;
public bool isRecording;


public bool isSavingPNG;
public PlayerCameraScript playerCameraScript;

[HideInInspector]
public string keyboardOutput;
public bool isKeyboardYielding;
public bool isSecondYielding;

public bool justDidOptionsNeedConvert = false;

public GameObject backbuttonhelpmessage;

int matr;



public bool dontEditText;
public bool isSecondnameYielding;
public bool isKeyboardnameYielding;


public GameObject uiTabletMode;
public GameObject uiPhoneMode;
public Camera stripCamera_phone;
public Transform stripLocator_tablet;
public Transform stripLocator_phone;

public Transform alertDialog;
public Transform optionsDialog;
public Transform socialDialog;

public TriggerVectorRedraw[] vectorButtonList;
public SetVColor[] mainStripBG;
public SetVColor[] smallStripBG;
public SetVColor[] zoomStripBG;
public SetVColor[] selectionMasks;
public Material colorType;
public Material colorTypeCondensed;
public Texture2D lineBlack;
public Texture2D lineWhite;
public MeshRenderer[] lineSections;
public MeshRenderer[] lineSectionsBlack;
public SetVColor[] letterStripBGs;

public Renderer[] timeLines;
public Material whiteTimeline;
public Material blackTimeline;
public Texture2D lines15_white;
public Texture2D lines15_black;

public Material[] lineSectionsForBiasSetting;

public StickToEdge[] edgeScripts;

public Material holematerial;
public Texture2D holeWhite;
public Texture2D holeNonWhite;

public PianoManager pianoManager;

public bool haveShownTwoFingerAlert;
public Transform LoadDialog;
public Camera PhoneLayoutCamera;
public Camera TabletLayoutCamera;
public float dialogScaleValue = 1;

public int defaultLayer;

public int zoomAndMain=11;
public int zoomCam=10;
public int zoomAndTop=24;
public int mainAndTop=23;
public int mainOnly=26;

public int stripCameraLayer=8;
public int zoomStripLayer=28;

public int superZoom=15;

public GameObject[] stripBorders;
public GameObject[] stripBordersTop;
public GameObject[] stripBordersBottom;
public GameObject[] ForZoomCam;

public GameObject PaperStrip_15;
public GameObject PaperStrip_20;
public GameObject PaperStrip_30;
public GameObject PaperStrip_33;

public GameObject PaperStrip_15EdgeHinges;
public GameObject PaperStrip_20EdgeHinges;
public GameObject PaperStrip_30EdgeHinges;
public GameObject PaperStrip_33EdgeHinges;


public GameObject[] PaperStrip_30Letters_Old;
public GameObject[] PaperStrip_30Letters_New;

public Transform selectionPlane;


public Transform FifteenNotePrefab;
public Transform FifteenExtrasHolder;

public Transform TwentyNotePrefab;
public Transform ThirtyNotePrefab;
public Transform ThirtyThreeNotePrefab;

public Transform TwentyExtrasHolder;
public Transform ThirtyExtrasHolder;
public Transform ThirtyThreeExtrasHolder;
public Transform extraNode;

[HideInInspector]
public List<Transform> extraNodes15;
public List<Transform> extraVerticals15_main;
public List<Transform> extraVerticals15_zoom;

[HideInInspector]
public List<Transform> extraNodes20;
public List<Transform> extraVerticals20_main;
public List<Transform> extraVerticals20_zoom;


[HideInInspector]
public List<Transform> extraNodes30;
public List<Transform> extraVerticals30_main;
public List<Transform> extraVerticals30_zoom;

public List<Transform> extraNodes33;
public List<Transform> extraVerticals33_main;
public List<Transform> extraVerticals33_zoom;

/// <summary>
/// Because of HideInInspector, a value saved in the scene silently replaces this initializer and
/// cannot be changed from the Inspector.
/// </summary>
[HideInInspector]
public float increment15 = 4.063263f;
[HideInInspector]
public float increment20 = 3.401718f;
[HideInInspector]
public float increment30 = 3.401718f;


public StripCameraManager stripCamScript;

public Transform[] timelineTop;



public Transform verticalPrefab;
public Transform verticalPrefabRotationMatcher15;
public Transform verticalPrefabRotationMatcher20;
public Transform verticalPrefabRotationMatcher30;
public Transform verticalPrefabRotationMatcher33;

public Transform verts_15_main_parent;
public Transform verts_15_zoom_parent;
public Transform verts_20_main_parent;
public Transform verts_20_zoom_parent;
public Transform verts_30_main_parent;
public Transform verts_30_zoom_parent;
public Transform verts_33_main_parent;
public Transform verts_33_zoom_parent;

public static float storedwidth;
public static float storedheight;
public static Camera storedcamera;

public float retinaMultipler = 2;
public float retinaMultiplerResult = 2;
public float localScaleValues = 1;


public float rightSideBorder = 1;
public Transform last15item;
public Transform last20item;
public Transform last30item;
public Transform last33item;


public Transform extendButtonTrans;
public Transform reduceButtonTrans;

public BoxCollider notesTouch15;
public BoxCollider notesTouch20;
public BoxCollider notesTouch30;
public BoxCollider notesTouch33;

public Transform leftResizingExtent;
public Transform leftResizingExtentNotes;

public Transform[] stripBGElements;
public static int colorSet = 0;
public Color[] bgColor;
public Color[] stripColor;


public Transform playerButtons;
public Transform playerClose;



public HelpManager helpManager;

public Transform cancelPos;

public Transform fileLoadPrefab;

/// <summary>
/// Static strings start as null, not empty, until some code assigns them, and one value is shared
/// by every instance.
/// </summary>
public static string pickedFilename;
public static string alertResult;
public static string keyboardEntryResult;
public static string keyboardEntryText;
public static string socialResult;
public static string playerResult;
public static string helpResult;

public bool isLoading;
public bool isAlerting;
public bool isKeyboardEntering;
public bool isFileBrowsingHappening;
public bool isURLEntering;
public bool isOptioning;
public bool isHelping;
public bool isWelcoming;
public bool isSharing;
public bool isPlaying;
public bool isPrepping;

public Camera loadingCamera;
public Camera alertCamera;
public Camera keyboardEntryCamera;
public Transform keyboardEntryDialog;
public Camera filebrowseEntryCamera;
public Camera optionsCamera;
public Camera pianoCamera;
public Camera sharingCamera;
public Camera helpCamera;
public Camera welcomeCamera;
public Camera playerCamera;

public AlertManager alertManager;
public KeyboardEntryManager keyboardEntryManager;
public BrowserEntryManager browserEntryManager;
public Transform placeHoldersSlide;
public TextMesh fileCount;
public int intFileCount;

/// <summary>
/// Until code assigns them, these static ints start at 0 and the bools at false. setScreenResState
/// reads useSmalScreenLayout, so it only changes screenResState after this flag has been set to 1.
/// </summary>
public static int useSmalScreenLayout;
public static int playwhilescrolling;
public static int quicksaveon;
public static int playAllNotesOnCreateTap;
public static int autoMagnifierOn;
public static int enableReverb;
public static int pianoMode30;
public static int autoAdvance;
public static bool pianoModeActive;
public static bool sortByDate;

public Vector3 storedTimeline;
public Vector3 storedStripPosition;


public FileLoadCameraScript filloadscript;




public Transform loading_cancelbutton;
public StickToEdge loading_cancelbutton_stick;
public Transform loading_autoloadbutton;
public StickToEdge loading_autoloadbutton_stick;
public Transform loading_totalbutton;
public StickToEdge loading_totalbutton_stick;
public Transform loading_loadbutton;
public StickToEdge loading_loadbutton_stick;
public Transform loading_previewbutton;
public StickToEdge loading_previewbutton_stick;

public static bool UpdateEdges;

/// <summary>
/// It starts as an empty string, so a comparison against it works before anything has been stored.
/// </summary>
public string lastUniqueKeyLoaded = string.Empty;


public Transform cubeTestPos;


public float magnifOffset = 1.5f;



public bool doIHaveASelectedNote;


public Transform noteTextZoomDisplayParent;
public ZoomTextDisplay noteTextZoomDisplay;
public ZoomTextDisplay noteTextZoomDisplayTablet;
/// <summary>
/// Private and unserialized like the Note lists above, so it stays null until code assigns it.
/// </summary>
List<Note> magNote;

public float lasttimelineposfortesting;
public AudioReverbFilter reverb;
public WebBridge webBridge;
}
