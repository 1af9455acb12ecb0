/*
 * A file picker drawn through its own alert camera. init shows the canvas and starts populateList,
 * which waits for webBridge.listFolder and then lays out one row per entry of currentDirs and
 * currentFiles under browserPanel, keeping them in UIControls so clearFileList can destroy them.
 * Update works only while touchManager.isFileBrowsingHappening is set: it raycasts mouse presses
 * on layer 13 and activates a button only when press and release land on the same buttonName.
 * Activation stores "Cancel" or the typed path in TouchManager.pickedFilename, clears the rows and
 * hides the canvas. repath clears the rows and repopulates them for a new folder.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;

[System.Serializable]
public class BrowserEntryManager : MonoBehaviour
{
    public Touch evt;
    public int numTouches;
    private Ray ray;
    public RaycastHit[] hits;
    public RaycastHit hit;
    public TouchManager touchManager;
    public Camera alertCamera;
    public AlertButtonScript startHitObject;
    public AlertButtonScript hitscript;

    public AlertButtonScript hitFileLoadScript;

    public Vector3 startMovingPos;
    public Vector3 movePos; // x, y, z position of player
    public Vector3 SmovePos; // screen  position of press
    public Vector3 slideStartPos;


    public TextMesh titleText;
    public TextMesh bodyText0;
    public TextMesh bodyText1;

    public AlertButtonScript button0;
    public TextMesh button0txt;
    public GameObject button0go;
    public MeshRenderer button0_border;
    public AlertButtonScript button1;
    public TextMesh button1txt;
    public GameObject button1go;
    public MeshRenderer button1_border;
    public AlertButtonScript button2;
    public TextMesh button2txt;
    public GameObject button2go;
    public MeshRenderer button2_border;
    public float screenTop;
    public float screenBottom;
    public TextMesh filenameText;
    public RectTransform canvas;
    public int i;
    public float lowerRange = 28.27729f;
    public float upperRange = 28.27729f;
    public TriggerVectorRedraw[] vectorButtonList;
    public Rect textRect;
    public Renderer textRectObject;

    /// <summary>
    /// Read by populateList once listFolder has finished; directories are laid out first, then
    /// files.
    /// </summary>
    public string[] currentDirs;
    public string[] currentFiles;


    public Transform directoryPrefab;
    public Transform filePrefab;
    public Transform browserPanel;

    public RectTransform uponedir;
    /// <summary>
    /// Vertical spacing between rows; populateList negates it so each row sits lower than the one
    /// before.
    /// </summary>
    public float direElementOffset=26.5f;

    public InputField inputField;
    public InputField currentDir;

    public List<RectTransform> UIControls;

    public Scrollbar scrollPos;
    public SetVColor button0v;
    public SetVColor button1v;
    public SetVColor button2v;

    /// <summary>
    /// Set once a button has been activated, so the greyed flash is not overwritten by
    /// highlighting; init or a failed file check clears it.
    /// </summary>
    public bool disableHightlight=false;
    public string stringToEdit=string.Empty;
    public InputField uitext;


    /// <summary>
    /// haveDoneCount is reset only by init, so after a repath the closing loop in populateList runs
    /// only the passes still left.
    /// </summary>
    public bool haveDonePos = false;
    public int haveDoneCount = 0;

    public virtual void Start()
    {
        // w and y of the returned vector are the top and bottom world z edges of the alert
        // camera's view.
        Vector4 topbottom = getScreenEdgePosition();
        screenTop=topbottom.w;
        screenBottom=topbottom.y;

        alertCamera.enabled=false;
        alertCamera.enabled=false;
        // The picker starts hidden and appears only when init is called.
        canvas.active=false;
    }

    /// <summary>
    /// Gives a rect with its origin at the top left, as GUI code expects: with Screen.height 800
    /// and bounds at screen y 100 to 300, the rect starts at y 500 and is 200 high.
    /// </summary>
    public virtual Rect getObjectPixelPosition(Camera cam, Renderer @object)
    {
        Vector2 minpos = cam.WorldToScreenPoint(@object.bounds.min);

        Vector2 maxpos = cam.WorldToScreenPoint(@object.bounds.max);

        return new Rect( minpos.x,Screen.height-maxpos.y,maxpos.x-minpos.x,maxpos.y-minpos.y);
    }

    public virtual void init(string filename)
    {
        canvas.active=true;
        // A new list is started, so clearFileList only sees rows made after this call.
        UIControls = new List<RectTransform>();

        foreach(TriggerVectorRedraw uaa in vectorButtonList)
        {
            uaa.DoTrigger();
        }
        disableHightlight=false;
        haveDonePos = false;
        haveDoneCount = 0;
        StartCoroutine( populateList(filename));
    }

    public virtual IEnumerator populateList(string filename)
    {
        yield return touchManager.webBridge.StartCoroutine(touchManager.webBridge.listFolder(filename));

        int i = 0;
        // Row n (from 0) is placed at yPos minus (n + 1) times the spacing: with 26.5, the first
        // row is 26.5 below and the second 53 below.
        float elementHeight = direElementOffset*-1;
        Vector3 startPos = uponedir.transform.position;
        float lowerVertExtent = uponedir.rect.y - uponedir.rect.height;
        float startlowerVertExtent = lowerVertExtent;
        float yPos = uponedir.transform.position.y;

        for(i=0; i<currentDirs.Length; i++)
        {
            Transform directory = GameObject.Instantiate(directoryPrefab);
            directory.name = currentDirs[i];
            directory.parent = browserPanel;
            directory.localPosition = new Vector3(startPos.x, yPos + elementHeight + (i * elementHeight), startPos.z);
            directory.GetComponent<DirectoryEntryManager>().init(currentDirs[i]);
            UIControls.Add(directory.gameObject.GetComponent<RectTransform>());
        }

        int filecounter = 0;
        // filecounter continues from the directory count, so files stack straight below the
        // directories: with two directories, the first file is at yPos minus 79.5.
        for(filecounter=i; filecounter<currentFiles.Length +i; filecounter++)
        {
            Transform file = GameObject.Instantiate(filePrefab);
            file.name = currentFiles[filecounter-i];
            file.parent = browserPanel;

            file.localPosition = new Vector3(startPos.x, yPos+elementHeight+ (filecounter*elementHeight),startPos.z);
            file.GetComponent<FileEntryManager>().init(currentFiles[filecounter-i]);
            UIControls.Add(file.gameObject.GetComponent<RectTransform>());
        }

        // The limit is the negated start extent plus yPos, minus (row count times spacing plus
        // yPos). Rows whose anchored y lies further out than this are hidden in the loop below.
        float moveDistance = currentDirs.Length + currentFiles.Length;
        moveDistance *= direElementOffset;
        moveDistance+=yPos;

        lowerVertExtent = startlowerVertExtent + yPos;
        lowerVertExtent *= -1;
        lowerVertExtent -= moveDistance;

        foreach(RectTransform rt in UIControls.ToArray())
        {
            // Each row is nudged up 18 units and back down after a delay. The delay is longer when
            // wb is set. A row destroyed meanwhile (the listing was cleared) ends this pass.
            yield return new WaitForSeconds(touchManager.webBridge.wb==null?0.2f:0.8f);
            if(rt == null) yield break;
            rt.transform.position = new Vector3(rt.transform.position.x , rt.transform.position.y +18f, rt.transform.position.z);
            if(System.Math.Abs(rt.anchoredPosition.y) > lowerVertExtent)
            {
                rt.gameObject.SetActive(false);
            }

            yield return new WaitForSeconds (0.1f);
            if(rt == null) yield break;
            rt.transform.position = new Vector3(rt.transform.position.x , rt.transform.position.y -18f, rt.transform.position.z);
        }

        yield return new WaitForSeconds (0.2f);
        haveDonePos = true;
        // Makes up to seven passes, each going through wb.FileList and waiting 0.6 s per item
        // while reassigning uitext.text to itself.
        for(; haveDoneCount < 7; haveDoneCount++)
        {
            foreach(electric.crafts.file.FileItem anoterloop in touchManager.webBridge.wb.FileList)
            {

                uitext.text = uitext.text;
                yield return new WaitForSeconds (0.6f);
                uitext.text = uitext.text;
            }
        }
    }

    /// <summary>
    /// Rows are destroyed before repopulating; a populateList pass still running stops at its null
    /// checks when it reaches a destroyed row.
    /// </summary>
    public virtual void  repath(string path)
    {
        clearFileList();
        StartCoroutine( populateList(path));

        // The typed path is blanked, so a stale path cannot be picked in the new folder.
        uitext.text = String.Empty;
    }

    /// <summary>
    /// Grey for one second, then back to white.
    /// </summary>
    public virtual IEnumerator flashButton(SetVColor button)
    {
        button.setColor = Color.grey;
        button.doColor=true;

        yield return new WaitForSeconds(1f);
        button.setColor = Color.white;
        button.doColor=true;
    }

    /// <summary>
    /// Only the matching button turns grey. doColor is set on all three, so the white left on the
    /// others by unHighLightButtons is applied too. A button that is none of the three leaves all
    /// of them white.
    /// </summary>
    public virtual void  highlightButton(SetVColor button)
    {
        if(disableHightlight) return;
        unHighLightButtons();
        if(button == button0v)button0v.setColor = Color.grey;
        if(button == button1v)button1v.setColor = Color.grey;
        if(button == button2v)button2v.setColor = Color.grey;
        button2v.doColor=true;
        button0v.doColor=true;
        button1v.doColor=true;

    }

    public virtual void unHighLightButtons()
    {
        if(disableHightlight) return;
        button0v.setColor = Color.white;
        button0v.doColor=true;
        button1v.setColor = Color.white;
        button1v.doColor=true;
        button2v.setColor = Color.white;
        button2v.doColor=true;
    }

    public virtual void clearFileList()
    {
        foreach(RectTransform rt in UIControls)
        {
            Destroy(rt.gameObject);
        }
        UIControls.Clear();
    }

    public virtual void Update()
    {

        if (touchManager.isFileBrowsingHappening==false) {
            return;
        }
        // On the release frame GetMouseButton is already false, so GetMouseButtonUp is what lets
        // the release be handled below.
        if(Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
        {
            numTouches = 1;
        }
        else
        {
            numTouches = 0;
        }

        if (numTouches == 1) {
            Vector3 screenpoint = Input.mousePosition;
            ray = alertCamera.ScreenPointToRay(screenpoint);
            if(Input.GetMouseButtonDown(0))
                if( Physics.Raycast( ray,  out hit, 200,1<<13))
                {
                    hitscript = hit.collider.transform.parent.gameObject.GetComponent<AlertButtonScript>();
                    if(hitscript) 
                    {
                        startHitObject = hitscript;
                        highlightButton(hit.collider.gameObject.GetComponent<SetVColor>());
                    }
                    else
                    {
                        unHighLightButtons();
                    }
                }
            if(Input.GetMouseButtonUp(0))
            {
                if( Physics.Raycast( ray,  out hit, 200,1<<13))
                {
                    String hitObjectName = hit.collider.name; 
                    hitscript = hit.collider.transform.parent.gameObject.GetComponent<AlertButtonScript>();

                    if( hitscript && startHitObject && hitscript.buttonName == startHitObject.buttonName) //prevent user from removing mouse off button before mouse up to activate
                    {
                        disableHightlight=true;
                        StartCoroutine(flashButton(hit.collider.gameObject.GetComponent<SetVColor>())); 
                        if(hitscript.buttonName == "Cancel")
                            TouchManager.pickedFilename=hitscript.buttonName;
                        else
                        {
                            // Any button except Cancel needs the typed path to be an existing
                            // file. If not, nothing is picked and the browser stays open, its
                            // buttons highlighting again.
                            if(!File.Exists( uitext.text))
                            {
                                disableHightlight=false;
                                return;
                            }

                            TouchManager.pickedFilename = uitext.text;
                        }
                        clearFileList();

                        canvas.active=false;
                    }
                }
            }

        }
        else
        {
            // With no press, buttons go back to white every frame unless an activation has
            // disabled highlighting.
            unHighLightButtons();
        }
    }

    /// <summary>
    /// Relies on hit still holding the last raycast from Update, whose collider is disabled. The
    /// canvas object is deactivated here rather than through canvas.active.
    /// </summary>
    public virtual void  loadFile(string filename)
    {

        TouchManager.pickedFilename = filename;
        hit.collider.gameObject.GetComponent<BoxCollider>().enabled = false;
        canvas.gameObject.SetActive(false);
        clearFileList();
    }
    public virtual Vector4 getScreenEdgePosition()
    {
        float ypos = alertCamera.transform.position.y;

        // The viewport depth is the camera's y position, so the corners are found at that distance
        // from the camera.
        Vector3 bottomLeft =  alertCamera.ViewportToWorldPoint(new Vector3(0,0, ypos));	//bottomleft
        Vector3 topRight  =  alertCamera.ViewportToWorldPoint(new Vector3 (1,1, ypos));	//topright

        return new Vector4(bottomLeft.x,bottomLeft.z,topRight.x,topRight.z);
    }

    public virtual void Main()
    {
    }

}
