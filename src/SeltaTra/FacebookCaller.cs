/*
 * Turns callback-based Facebook SDK calls into TickerWait objects a caller can wait on.
 * CallFacebook clears the stored result, runs the call with GenericFBDelegate as its callback, and
 * returns a wait whose coroutine polls at first priority each update until that callback has
 * stored a result. The callback keeps the error and text and, without an error, parses the text as
 * JSON into LastDictResult. Results live in shared fields, so each new call discards the previous
 * one's.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook;

namespace SeltaTra {

    public class FacebookCaller {

        #region Private Variables
        FBResult lastResult = null;
        string lastFBError = null;
        string lastFBText = null;
        public Dictionary<string, object> LastDictResult = null;
        #endregion

        #region Public Methods
        public void GenericFBDelegate(FBResult result)
        {
            lastResult = result;
            Debug.Log(result.Text);
            lastFBError = result.Error;
            lastFBText = result.Text;
            if (!this.Error)
            {
                // Null if the JSON is not an object.
                LastDictResult = Facebook.MiniJSON.Json.Deserialize(lastFBText) as Dictionary<string, object>;
            }
        }
        #endregion

        #region Private Methods
        IEnumerator waitForFacebook()
        {
            while (lastResult == null)
            {
                yield return TickerWait.ForUpdate(TickerPriority.First);
            }
        }
        #endregion

        #region Public Methods
        public bool Error { get { return lastFBError != null && lastFBError != string.Empty; } }

        public TickerWait CallFacebook(System.Action call)
        {
            lastFBError = null;
            lastFBText = null;
            LastDictResult = null;
            // Reset before call() because the callback may run during it; resetting afterwards
            // would lose that result.
            lastResult = null;
            call();
            return TickerWait.ForCoroutine(waitForFacebook());
        }

        public TickerWait CallFacebook<T,U>(System.Action<T,U,FacebookDelegate> call, T t, U u)
        {
            return CallFacebook(() => { call(t, u, GenericFBDelegate); });
        }

        public TickerWait CallFacebook<T>(System.Action<T, FacebookDelegate> call, T t)
        {
            return CallFacebook(() => { call(t, GenericFBDelegate); });
        }

        public TickerWait CallFacebook(System.Action<FacebookDelegate> call)
        {
            return CallFacebook(() => { call(GenericFBDelegate); });
        }
        #endregion
    }

    public class UserScore
    {
        public string Id;
        public string Name;
        public int Score;
    }
}
