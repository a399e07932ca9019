/*
 * Holds canned server responses as a Unity asset, created from the Mock menu, for a mocked server
 * to replay. The asset exposes two named recordings, one for the first login and one for the first
 * friend request, plus a general array. Each ResponseRecording pairs a text asset holding the
 * response body with the endpoint it answers. It also carries an optional custom handler id, error
 * text, a status that defaults to Ok, and an optional tutorial action type. Every member is a
 * read-only getter over fields set in the Inspector.
 */
using System;
using UnityEngine;
using BoardKings.Game.Communication;
using BoardKings.Game.Communication.Server;
using MideRel.ServerComms;
using MideRel.ServerComms.GameServerComms;

namespace BoardKings.Game.ServerMock
{
    [CreateAssetMenu(fileName = "ResponseRecording", menuName = "Mock/Response Recording", order = 1)]
    public class ResponseRecordingScriptable : ScriptableObject
    {
        [SerializeField]
        private ResponseRecording firstLogin;
        
        [SerializeField]
        private ResponseRecording firstFriendRequest;
        
        [SerializeField]
        private ResponseRecording[] _recordings;

        public ResponseRecording[] Recordings
        {
            get { return _recordings; }
        }

        public ResponseRecording FirstLogin
        {
            get { return firstLogin; }
        }

        public ResponseRecording FirstFriendRequest
        {
            get { return firstFriendRequest; }
        }
    }

    [Serializable]
    public class ResponseRecording
    {
        [SerializeField]
        private TextAsset _responseText;
        [SerializeField]
        private ServerActionType _endpoint;

        [SerializeField]
        private string _customHandlerId;

        [SerializeField] 
        private string _error;
        
        [SerializeField]
        private ResponseStatusType _status = ResponseStatusType.Ok;

        [SerializeField]
        private string _tutorialActionType = null;

        /// <summary>
        /// Reads the body from the assigned TextAsset on each access, so the asset must be assigned
        /// in the Inspector before this is read.
        /// </summary>
        public string Response
        {
            get { return _responseText.text; }
        }

        public ServerActionType EndPoint
        {
            get { return _endpoint; }
        }

        public string CustomHandlerId
        {
            get { return _customHandlerId; }
        }

        public string Error
        {
            get { return _error; }
        }

        public ResponseStatusType Status
        {
            get { return _status; }
        }

        public string TutorialActionType
        {
            get { return _tutorialActionType; }
        }
    }
}
