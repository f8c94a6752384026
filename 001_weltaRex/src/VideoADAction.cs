using UnityEngine;

namespace weltaRex
{
    /// <summary>
    /// Specify the action of video ADs.
    /// </summary>
    public class VideoADAction
    {
        /// <summary>Represents an unknown action.</summary>
        public static string UNKNOWN               = "unknown";

        /// <summary>Mute the volume of the video.</summary>
        public static string MUTE                  = "mute";

        /// <summary>Unmute the volume of the video.</summary>
        public static string UNMUTE                = "unmute";

        /// <summary>Open the invitation URI of Linear.</summary>
        public static string ACCEPTINVITATIONLINEAR= "acceptInvitationLinear";

        /// <summary>Pause the video.</summary>
        public static string PAUSE                 = "pause";

        /// <summary>Resume video playback.</summary>
        public static string RESUME                = "resume";

        /// <summary>Rewind the video.</summary>
        public static string REWIND                = "rewind";

        /// <summary>Skip the video AD.</summary>
        public static string SKIP                  = "skip";
    }

}
