/*
 * Builds an on-screen piano keyboard sized to the camera's visible width, and recolors its keys to
 * show the selected note and the notes near the timeline. BuildKeys reads the first strip's size,
 * picks a matching pair of black-key and label tables, and instantiates white keys (plus black
 * keys between them) under keyHolder, recording them all in existingKeys. A rebuild is skipped
 * while screen size, strip size, pianoMode30 and allowNonMusicBoxNotes all match the values cached
 * at the last build. LateUpdate requests rebuilds, and activateOneKey walks existingKeys, tinting
 * each key through per-vertex mesh colors.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
[System.Serializable]
public class PianoManager : MonoBehaviour {
public float leftOffset ;
public float rightOffset ;
public Transform[] spreadItems ;
public Vector4 edgeData ;
public float cellSize ;
public int lastScreenWidth ;
public int lastScreenHeight ;
public TouchManager touchManager ;
public AudioManager audioManager ;
public bool isBlackKey ;
public int thisNotesIndex ;
public bool activationCalled ;
public List<int> tempcopyArray ;
public List<Note> tempnoteArray ;
/// <summary>
/// Half-width, in timeline time units, of the window activateOneKey searches for notes to highlight
/// around the current time.
/// </summary>
public float pianoDisplayTimeRange  = 0.1f;
public int cStripSize  = 15;
[System.NonSerialized]
public static int lastKeyboardBuilt  = 15;
[System.NonSerialized]
public static int lastKeyboardBuiltDidSharps  = 1;
public Transform whiteKeyPrefab ;
public Transform blackKeyPrefab ;
public Transform keyHolder ;
public List<Transform> existingKeys ;
public Transform extraNode ;
private int[] blackKeys ;
/// <summary>
/// One entry per white-key slot. -2 marks the two end keys, 0 means no black key follows, 1 is an
/// enabled black key, and -1 is a black key that is built but gets noteIndex -10 and does not
/// advance the note counter.
/// </summary>
private int[] blackKeys15  = new int [] {-2,1,1,0,1,1,1,0,1,1,0,1,1,1,0,1,-2};
private int[] blackKeys20  = new int [] {-2,1,1,0,1,1,1,0,1,1,0,1,1,1,0,1,1,0,1,1,1,-2};
private int[] blackKeys30  = new int [] {-2,0,-1,-1,-1,0,-1,-1,0,1,1,1,0,1,1,0,1,1,1,0,-1,-1,0,-2};
/// <summary>
/// Labels for the same slots as the matching blackKeys table; "&lt;" and "&gt;" label the two end
/// keys.
/// </summary>
private string[] keyStrings15  = new string [] {"<","C","D","E","F","G","A","B","C","D","E","F","G","A","B","C",">"};
private string[] keyStrings20  = new string [] {"<","C","D","E","F","G","A","B","C","D","E","F","G","A","B","C","D","E","F","G","A",">"};
private string[] keyStrings30  = new string [] {"<","C","D","G","A","B","C","D","E","F","G","A","B","C","D","E","F","G","A","B","C","D","E",">"};
private int[] blackKeys33  = new int [] {-2,-1,1,0,1,1,1,0,1,1,0,1,1,1,0,1,1,0,1,1,0,-2};
private string[] keyStrings33  = new string [] {"<","C","D","E","F","G","A","B","C","D","E","F","G","A","B","C","D","E","F","G","A",">"};
public int lastpianoMode30 ;
private int[] blackKeys30_new  = new int [] {-2,-1,-1,-1,-1,0,-1,-1,1,0,1,1,0,1,1,1,0,1,1,0,-1,-1,-1,-2};
private string[] keyStrings30_new  = new string [] {"<","F","G","C","D","E","F","G","A","B","C","D","E","F","G","A","B","C","D","E","F","G","A",">"};
public bool buildingKeys ;
public float blackKeyOffset  = 4;
public Material blackKeyEnabled ;
public Material blackKeyDisabled ;
public Camera whichCamera ;
public float camOffset ;
public Vector3 bottomLeft ;
public Vector3 topRight ;
void  Awake ()
{
{
lastScreenWidth = Screen.width;
lastScreenHeight = Screen.height;
Vector4 screenPtsBillboard = getScreenEdgePosition();
float xstartBillboard = screenPtsBillboard.x + leftOffset ;
float xendBillboard = screenPtsBillboard.z + rightOffset ;
float xSpacerBillboard = (xendBillboard - xstartBillboard) / ((spreadItems).Length) ;
float xthisCounterBillboard = xstartBillboard + (xSpacerBillboard / 2) ;
// Falls back to a scene lookup by object name when no TouchManager was assigned in the inspector.
if(!(touchManager))
touchManager = (GameObject.Find("--TouchManager").GetComponent(typeof(TouchManager ))as TouchManager);
existingKeys = new List<Transform >();
buildingKeys = false;
// -1 cannot equal any strip size handled in BuildKeys, so the first build after Awake always runs.
lastKeyboardBuilt = -1;
lastKeyboardBuiltDidSharps = -1;
}
}
public virtual  bool clearKeys ()
{
{
// Destroys each key object, then empties the list so that BuildKeys can refill it.
for(int iii = 0; (iii < existingKeys.Count); iii++)
GameObject.Destroy((existingKeys[iii]) .gameObject, 0);
existingKeys.Clear();
return true;
}
}
public virtual  IEnumerator activateOneKeyDelayed ( int _whichIndex  )
{
{
bool once = true;
// activateOneKey sets this flag to true. If it runs during the quarter-second wait, this coroutine
// exits without activating, so the latest direct call wins.
activationCalled = false;
float prog = 0;
while (prog < (1f / 4))
{
 prog += Time.deltaTime;
 if(activationCalled == once)
yield break;
yield return null;
}
activateOneKey(_whichIndex);
}
}
public virtual  void  activateOneKey ( int _whichIndex  )
{
{
bool once = true;
activationCalled = true;
float temptime ;
// While the timeline is being moved, the previous selection is kept rather than re-read.
if(!(touchManager.MoveTimeline))
{
tempnoteArray = audioManager.getSelected();
}
// A selected note overrides the argument: its temppitch is used unless that is -1, in which case
// its pitch is used. Its temptime also replaces the timeline time.
if((tempnoteArray.Count > 0) && (!(touchManager.MoveTimeline)))
{
temptime = tempnoteArray[0].temptime;
if((tempnoteArray[0].temppitch) == (-1))
_whichIndex = tempnoteArray[0].pitch;
else
_whichIndex = tempnoteArray[0].temppitch;
}
else
temptime = ((touchManager.timeLineTarget.localPosition.x) / audioManager.xoffsetval);
tempcopyArray = ((audioManager.currentStrip) as Strip ).getNotesBetweenTimesAsInt((temptime - (pianoDisplayTimeRange)), (temptime + (pianoDisplayTimeRange)));
Color bClr = (touchManager.bgColor[TouchManager.colorSet]);
// When allowNonMusicBoxNotes is 0, the target index and every windowed note except -1 pass through
// sharpTranslate, so they compare against key indices in the same form.
if((TouchManager.allowNonMusicBoxNotes) == 0)
{
if((_whichIndex) != (-1))
_whichIndex = audioManager.sharpTranslate(_whichIndex, (TouchManager.currentStripSize) );
for(int jj = 0; (jj < tempcopyArray.Count); jj++)
if((tempcopyArray[jj]) != (-1))
tempcopyArray[jj] = audioManager.sharpTranslate((tempcopyArray[jj]), (TouchManager.currentStripSize) );
}
// The matching key gets the full highlight colour. With colorSet 1, black and white keys both use
// bgColor[0]; otherwise black keys use half of bClr. Keys playing inside the time window get a
// lighter mix, unless the index is -2. All other keys revert to plain black or white.
for(int ii = 0; (ii < existingKeys.Count); ii++)
{
isBlackKey = ((PianoKeyData )((existingKeys[ii])as Transform ).GetComponent(typeof(PianoKeyData ))).isBlackKey;
thisNotesIndex = ((PianoKeyData )((existingKeys[ii])as Transform ).GetComponent(typeof(PianoKeyData ))).noteIndex;
if((thisNotesIndex) == (_whichIndex))
if((TouchManager.colorSet) == (1))
if((isBlackKey) == (once))
SetColorNow ((existingKeys[ii])as Transform ,touchManager.bgColor[0]);			
else
SetColorNow ((existingKeys[ii])as Transform , touchManager.bgColor[0]);			
else
if((isBlackKey) == (once))
SetColorNow ((existingKeys[ii])as Transform , (bClr) /2);			
else
SetColorNow ((existingKeys[ii])as Transform , bClr);			
else
if(((tempcopyArray).Contains(thisNotesIndex)) && ((_whichIndex) != (-2)))
if((TouchManager.colorSet) == (1))
if((isBlackKey) == (once))
SetColorNow ((existingKeys[ii])as Transform , Color.black + (touchManager.bgColor[0] / 4));			
else
SetColorNow ((existingKeys[ii])as Transform , (Color.white + (touchManager.bgColor[0])) / 2);			
else
if((isBlackKey) == (once))						
SetColorNow ((existingKeys[ii])as Transform , Color.black + (bClr / 4));			
else
SetColorNow ((existingKeys[ii])as Transform , (Color.white + (bClr)) / 2);			
else
if((isBlackKey) == (once))
SetColorNow ((existingKeys[ii])as Transform , Color.black );			
else
SetColorNow ((existingKeys[ii])as Transform , Color.white );
}
}
}
public virtual  void  BuildKeys ( int wherefrom  )
{
// Guards against re-entry while a build is already in progress.
if((buildingKeys))
return ;
buildingKeys = true;
cStripSize = (((audioManager.currentStrips[0]) as Strip ).stripSize) ;
// If nothing that shapes the layout has changed since the last build, the existing keys are kept.
if((((((lastScreenWidth) == (touchManager.screenWidth)) && ((lastScreenHeight) == (touchManager.screenHeight))) && ((lastpianoMode30) == (TouchManager.pianoMode30)) && ((lastKeyboardBuilt) == (cStripSize))) && ((lastKeyboardBuiltDidSharps) == (TouchManager.allowNonMusicBoxNotes))))
{
buildingKeys = false;
}
else {
lastKeyboardBuilt = cStripSize;
lastKeyboardBuiltDidSharps = TouchManager.allowNonMusicBoxNotes;
int noteCount = 28;
Vector4 screenPtsBillboard = getScreenEdgePosition();
float xstartBillboard = (screenPtsBillboard.x);
float xendBillboard = (screenPtsBillboard.z);
int diffsCount1 = 2;
int diffsCount2 = 1;
// Converts the strip size into a white-slot count, and cellSize divides the visible width among
// the slots. For example, size 15 gives 17 slots, so a 34-unit width yields cellSize 2. Any other
// size keeps its value as the slot count and leaves cellSize unchanged.
if((cStripSize) == (15))
{
cStripSize = 16 + (diffsCount2);
cellSize = ((xendBillboard - xstartBillboard) / (cStripSize));
noteCount = 28 + (diffsCount2);
}
else if((cStripSize) == (20))
{
cStripSize = 21 + (diffsCount2);
cellSize = ((xendBillboard - xstartBillboard) / (cStripSize));
noteCount = 36 + (diffsCount2);
}
else if((cStripSize) == (30))
if((TouchManager.pianoMode30) == (0))
{
cStripSize = 22 + (diffsCount1);
cellSize = ((xendBillboard - xstartBillboard) / (cStripSize));
noteCount = 37 + (diffsCount1);
}
else
{
cStripSize = 22 + (diffsCount1);
cellSize = ((xendBillboard - xstartBillboard) / (cStripSize));
noteCount = 37 + (diffsCount1);
}
else if((cStripSize) == (33))
{
cStripSize = 20 + (diffsCount1);
cellSize = ((xendBillboard - xstartBillboard) / (cStripSize));
noteCount = 57 + (diffsCount1);
}
lastpianoMode30 = (TouchManager.pianoMode30) ;
if((existingKeys.Count) > (0))
clearKeys ();
// The first key is centred half a cell in from the left edge.
float xthisCounterBillboard = xstartBillboard + (cellSize / 2);
float xthisCounterBillboardStarter = (xendBillboard - (cellSize / 2));
// ratio times cellSize is constant, and labels are children of keys scaled to cellSize, so label
// width does not change with key width.
float ratio = (0.07401656f * (9.477951f / cellSize));
int countNoteIndex = 0;
TextMesh hh = null;
for(int ii = 0; (ii < cStripSize); ii++)
{
extraNode = (Instantiate(whiteKeyPrefab, new Vector3((xthisCounterBillboard + (cellSize * ii)), keyHolder.position.y, keyHolder.position.z), keyHolder.rotation)as Transform );
extraNode.parent = keyHolder;
Vector3 whiteScale = extraNode.localScale;
whiteScale.x = cellSize;
extraNode.localScale = whiteScale;
existingKeys.Add(extraNode);
foreach(Transform tk in extraNode)
{
Vector3 labelScale = tk.localScale;
labelScale.x = ratio;
tk.localScale = labelScale;
hh = ((tk)as Transform ).GetComponent(typeof(TextMesh ))as TextMesh ;
if((((audioManager.currentStrips[0]) as Strip ).stripSize) == (15))
hh.text = keyStrings15[ii];
else if((((audioManager.currentStrips[0]) as Strip ).stripSize) == (20))
hh.text = keyStrings20[ii];
else if((((audioManager.currentStrips[0]) as Strip ).stripSize) == (30))
if((TouchManager.pianoMode30) == (0))
hh.text = keyStrings30[ii];
else
hh.text = keyStrings30_new[ii];
else if((((audioManager.currentStrips[0]) as Strip ).stripSize) == (33))
hh.text = keyStrings33[ii];
}
PianoKeyData tt = ((extraNode)as Transform ).GetComponent(typeof(PianoKeyData ))as PianoKeyData ;
// Trace for size 15: slot 0 becomes -1000. Slot 1 (C, flag 1) gives the white key 0 and the black
// key 1. Slot 2 gives white 2 and black 3. Slot 3 (E, flag 0) gives white 4, and slot 4 (F) gives
// 5. The last slot becomes 1000.
tt.noteIndex = countNoteIndex;
tt.isBlackKey = false;
if((((audioManager.currentStrips[0]) as Strip ).stripSize) == (15))
blackKeys = blackKeys15;
if((((audioManager.currentStrips[0]) as Strip ).stripSize) == (20))
blackKeys = blackKeys20;
if((((audioManager.currentStrips[0]) as Strip ).stripSize) == (30))
if((TouchManager.pianoMode30) == (0))
blackKeys = blackKeys30;
else
blackKeys = blackKeys30_new;
if((((audioManager.currentStrips[0]) as Strip ).stripSize) == (33))
blackKeys = blackKeys33;
// Slots flagged 0 advance the counter only for their white key, while the -2 end slots take fixed
// out-of-range indices and do not advance it.
if(((blackKeys[ii]) == (0)) || ((blackKeys[ii]) == (-2)))
if((blackKeys[ii]) == (-2))
if((ii) == (0))
tt.noteIndex = -1000;
else
tt.noteIndex = 1000;
else
countNoteIndex = countNoteIndex + 1;
else {
countNoteIndex = countNoteIndex + 1;
// Each black key sits on the boundary between this slot and the next, at half width, raised by 1
// and shifted by blackKeyOffset so it draws above the white keys.
extraNode = (Instantiate(blackKeyPrefab, new Vector3(((xthisCounterBillboard + (cellSize * ii)) + (cellSize / 2)), (keyHolder.position.y + 1), keyHolder.position.z + blackKeyOffset), keyHolder.rotation)as Transform );
extraNode.parent = keyHolder;
Vector3 blackScale = extraNode.localScale;
blackScale.x = (cellSize / 2);
extraNode.localScale = blackScale;
existingKeys.Add(extraNode);
// With sharps disallowed on strips smaller than 30, every black key is shown greyed out and has
// its collider disabled, but it still keeps its note index.
if((TouchManager.allowNonMusicBoxNotes == 0) && (((audioManager.currentStrips[0]) as Strip ).stripSize < 30))
{
SetColorNow (extraNode, Color.black);
extraNode.GetComponent<Renderer>().material = blackKeyDisabled;
extraNode.GetComponent<Collider>().enabled = false;
}
else if((blackKeys[ii]) == (1))
{ 
SetColorNow (extraNode, Color.black);
extraNode.GetComponent<Renderer>().material = blackKeyEnabled;
extraNode.GetComponent<Collider>().enabled = true;
}
else {
SetColorNow (extraNode, Color.black);
extraNode.GetComponent<Renderer>().material = blackKeyDisabled;
extraNode.GetComponent<Collider>().enabled = false;
}
tt = ((extraNode)as Transform ).GetComponent(typeof(PianoKeyData ))as PianoKeyData ;
tt.isBlackKey = true;
if((blackKeys[ii]) != (-1))
{
tt.noteIndex = countNoteIndex;
countNoteIndex = countNoteIndex + 1;
}
else
tt.noteIndex = -10;
}
}
// Caches the screen size for the LateUpdate and BuildKeys comparisons. It then recolours with -1,
// which matches no key, so keys show only selection and timeline highlights.
buildingKeys = false;
lastScreenWidth = Screen.width;
lastScreenHeight = Screen.height;
Resources.UnloadUnusedAssets();
activateOneKey(-1);
}
}
/// <summary>
/// Paints every vertex of the key's mesh one colour. Reading MeshFilter.mesh gives this object its
/// own mesh instance, so other keys are not affected.
/// </summary>
public virtual  void  SetColorNow ( Transform obj, Color col )
{
MeshFilter filter = null;
Mesh mesh = null;
Color[] colors = null;
int i;
filter = ((obj as Transform ).GetComponent(typeof(MeshFilter ))as MeshFilter );
mesh = filter.mesh;
colors = new Color [((((filter.mesh.vertices)as Vector3[] )).Length)];
for(i = 0; (i < (((filter.mesh.vertices)as Vector3[] )).Length); i++)
colors[i] = col;
mesh.colors = colors;
}
/// <summary>
/// Same as SetColorNow but applied after 0.2 seconds. It stops if the key's MeshFilter was
/// destroyed meanwhile, for example by a rebuild.
/// </summary>
public virtual  IEnumerator SetColorSoon ( Transform obj, Color col )
{
MeshFilter filter = null;
Mesh mesh = null;
Color[] colors = null;
int i;
filter = ((obj as Transform ).GetComponent(typeof(MeshFilter ))as MeshFilter );
mesh = filter.mesh;
colors = new Color [((((filter.mesh.vertices)as Vector3[] )).Length)];
yield return new WaitForSeconds (0.2f);
if(!(filter))
yield break;
for(i = 0; (i < (((filter.mesh.vertices)as Vector3[] )).Length); i++)
colors[i] = col;
mesh.colors = colors;
}
public virtual  void  LateUpdate ()
{
bool changes = true;
// This only requests a rebuild; BuildKeys still skips it when its cached layout values are
// unchanged.
if((((((TouchManager.UpdateEdges) == (changes)) || ((lastScreenWidth) != (touchManager.screenWidth))) || ((lastScreenHeight) != (touchManager.screenHeight))) || ((lastpianoMode30) != (TouchManager.pianoMode30))))
BuildKeys (4);
}
public virtual  Vector4 getScreenEdgePosition ()
{
{
// The camera's height is used as the viewport depth, so the corners are projected that far in
// front of the camera.
camOffset = (whichCamera.transform.position.y);
bottomLeft = (whichCamera.ViewportToWorldPoint(new Vector3 (0, 0, camOffset)));
topRight = (whichCamera.ViewportToWorldPoint(new Vector3 (1, 1, camOffset)));
// Packs the visible rectangle as (left x, bottom z, right x, top z); BuildKeys uses the x and z
// components as the horizontal span.
return new Vector4 ((bottomLeft.x), (bottomLeft.z), (topRight.x), (topRight.z));
}
}
public virtual  void  Main (){}
}
