/*
 * Uploads the current music-box strip by saving it to a temporary file, handing that file to the
 * database layer, and keeping the key the server returns. uploadStrip returns an enumerator that
 * runs as a two-step state machine. The first step clears the manager's result fields, writes the
 * strip under the upload title, builds the temp path and yields the upload coroutine. The second
 * step, reached after that coroutine yields back, cleans the returned key into lastUniqueKey and
 * deletes the temp file. A second generator downloads a strip by key and logs the reply, and a
 * third stores a filename and the manager for its enumerator.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

public partial class AudioManager : MonoBehaviour {
    // Uploads the current strip with its fields; the new key ends up in lastUniqueKey.
    public virtual IEnumerator uploadStrip(int isPublic, int displayStyle, int doLoop, int autoplay, string notes, string username, string credits, string message, string uploadTitle) {
        // Each call builds a new g around the arguments and this manager. Nothing runs until the
        // caller steps the returned enumerator, for example through StartCoroutine.
        return new AudioManager.g(isPublic, displayStyle, doLoop, autoplay, notes, username, credits, message, uploadTitle, this).GetEnumerator();
    }
    /// <summary>
    /// Holds the upload arguments so that every GetEnumerator call can start an independent run
    /// with the same values.
    /// </summary>
    [System.Serializable]
    internal sealed class g : Boo.Lang.GenericGenerator<Coroutine> {
        internal int isPublic;
        internal int displayStyle;
        internal int doLoop;
        internal int autoplay;
        internal string notes;
        internal string username;
        internal string credits;
        internal string message;
        internal string uploadTitle;
        internal AudioManager self_;
        public g(int isPublic, int displayStyle, int doLoop, int autoplay, string notes, string username, string credits, string message, string uploadTitle, AudioManager self_) {
            this.isPublic = isPublic;
            this.displayStyle = displayStyle;
            this.doLoop = doLoop;
            this.autoplay = autoplay;
            this.notes = notes;
            this.username = username;
            this.credits = credits;
            this.message = message;
            this.uploadTitle = uploadTitle;
            this.self_ = self_;
        }
        /// <summary>
        /// Each enumeration gets its own h with copies of the arguments, so enumerating twice
        /// performs two separate uploads.
        /// </summary>
        public override System.Collections.Generic.IEnumerator<Coroutine> GetEnumerator() => new AudioManager.g.h(isPublic, displayStyle, doLoop, autoplay, notes, username, credits, message, uploadTitle, self_);
        [System.Serializable]
        internal sealed class h : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, System.Collections.IEnumerator {
            internal string previousName;
            internal string folder;
            internal string tempFilePath;
            internal int isPublic;
            internal int displayStyle;
            internal int doLoop;
            internal int autoplay;
            internal string notes;
            internal string username;
            internal string credits;
            internal string message;
            internal string uploadTitle;
            internal AudioManager self_;
            public h(int isPublic, int displayStyle, int doLoop, int autoplay, string notes, string username, string credits, string message, string uploadTitle, AudioManager self_) {
                this.isPublic = isPublic;
                this.displayStyle = displayStyle;
                this.doLoop = doLoop;
                this.autoplay = autoplay;
                this.notes = notes;
                this.username = username;
                this.credits = credits;
                this.message = message;
                this.uploadTitle = uploadTitle;
                this.self_ = self_;
            }
            /// <summary>
            /// _state selects the step. State 2 runs after the upload coroutine was yielded, state
            /// 1 means finished, and any other value starts the upload.
            /// </summary>
            public override bool MoveNext() {
                switch (_state) {
                case 1:
                    return false;
                case 2:
                    // Takes whatever text the upload left in databaseAccess.returnValue as the new
                    // key.
                    self_.lastUniqueKey = self_.databaseAccess.returnValue;
                    // Removes line breaks from the server reply, so a reply of "abc\r\n" becomes
                    // the key "abc".
                    self_.lastUniqueKey = self_.lastUniqueKey.Replace("\n", string.Empty);
                    self_.lastUniqueKey = self_.lastUniqueKey.Replace("\r", string.Empty);
                    // Deletes the temp file only after the upload has yielded back, so the file
                    // still exists while it is being sent.
                    File.Delete(tempFilePath);
                    // Moves to state 1, so any further MoveNext returns false.
                    YieldDefault(1);
                    return false;
                }
                // Clears both results first, so a reader sees empty values until this run sets a
                // key.
                self_.lastUniqueKey = string.Empty;
                self_.uploadResult = string.Empty;
                previousName = self_.currentStrip.name;
                // Swaps in the upload title only for the save, so the written file carries that
                // title. The next line restores the strip's in-memory name.
                self_.currentStrip.name = uploadTitle;
                self_.SaveStripToFile("UploadTempFile.bytes", true);
                self_.currentStrip.name = previousName;
                folder = string.Empty;
                // Mac Store builds use the app's persistent data folder. Other builds use a
                // MusicBoxComposer folder under the user's Documents.
                if (self_.touchManager.isMacStore) folder = Application.persistentDataPath + "/";
                else folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/MusicBoxComposer/";
                // Creates the folder if it is missing, so the path built next points into an
                // existing directory.
                if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
                tempFilePath = folder + "UploadTempFile.bytes";
                // Sets state 2 and yields the upload coroutine, passing the temp file path, the
                // class's version and every upload option.
                return Yield(2, self_.StartCoroutine_Auto(self_.databaseAccess.uploadStripAsFile(credits, username, AudioManager.version, tempFilePath, message, isPublic, doLoop, autoplay, displayStyle, notes, uploadTitle)));
            }
        }
    }
    /// <summary>
    /// Carries a strip key so its enumerator can fetch that strip.
    /// </summary>
    [System.Serializable]
    internal sealed class j : Boo.Lang.GenericGenerator<Coroutine> {
        internal string key;
        internal AudioManager self_;
        public j(string key, AudioManager self_) {
            this.key = key;
            this.self_ = self_;
        }
        public override System.Collections.Generic.IEnumerator<Coroutine> GetEnumerator() => new AudioManager.j.k(key, self_);
        [System.Serializable]
        internal sealed class k : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, System.Collections.IEnumerator {
            internal string key;
            internal AudioManager self_;
            public k(string key, AudioManager self_) {
                this.key = key;
                this.self_ = self_;
            }
            /// <summary>
            /// The first step starts downloadStrip for the key and yields it. The next step logs
            /// databaseAccess.returnValue and finishes.
            /// </summary>
            public override bool MoveNext() {
                switch (_state) {
                case 1:
                    return false;
                case 2:
                    Debug.Log(self_.databaseAccess.returnValue);
                    YieldDefault(1);
                    return false;
                }
                return Yield(2, self_.StartCoroutine_Auto(self_.databaseAccess.downloadStrip(key)));
            }
        }
    }
    [System.Serializable]
    internal sealed partial class l : Boo.Lang.GenericGenerator<object> {
        internal string kw;
        internal AudioManager kx;
        /// <summary>
        /// Keeps the filename in kw and the manager in kx. GetEnumerator passes both to a new m.
        /// </summary>
        public l(string filename, AudioManager self_) {
            kw = filename;
            kx = self_;
        }
        public override System.Collections.Generic.IEnumerator<object> GetEnumerator() => new AudioManager.l.m(kw, kx);
        [System.Serializable]
        internal sealed partial class m : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator {
            internal int ky;
            internal string kz;
            internal string la;
            internal float lb;
            internal int lc;
            internal int ld;
            internal int le;
            internal int lf;
            internal int lg;
            internal int lh;
            internal int li;
            internal int lj;
            internal float lk;
            internal int ll;
            internal int lm;
            internal Vector2 ln;
            internal int[] lo;
            internal int lp;
            internal int lq;
            internal int lr;
            internal bool ls;
            internal float lt;
            internal int lu;
            internal int lv;
            internal int lw;
            internal int lx;
            internal int ly;
            internal int lz;
            internal int ma;
            internal int mb;
            internal int mc;
            internal int md;
            internal int me;
            internal int mf;
            internal float mg;
            internal Note mh;
            internal float mi;
            internal int mj;
            internal int mk;
            internal int ml;
            internal int mm;
            internal IEnumerator mn;
            internal JPGEncoder mo;
            internal byte[] mp;
            internal string mq;
            internal string ms;
            internal AudioManager mt;
            /// <summary>
            /// Stores the filename in ms and the manager in mt. The other fields of m start at
            /// their default values.
            /// </summary>
            public m(string filename, AudioManager self_) {
                ms = filename;
                mt = self_;
            }
        }
    }
}
