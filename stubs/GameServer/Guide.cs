// Part of the game's server stand-in: the new player's guide. A finished guide step (request 751, its guide id, sent by
// AGuide.SendGuideCompletedMessage) is kept in Player.guides; the login's user info carries them back (Login.cs), where the
// client reads them into userInfo.HappenedGuideList and so does not show them again. No answer.
using NetLibrary.src;

namespace GameServer
{
    public static class Guides
    {
        public const int CS_GUIDE_COMPLETED = 751;

        public static void OnGuideCompleted(Session s, ProtocolStream r)
        {
            string guideId = r.ReadString16();
            if (s.player != null && guideId != "" && !s.player.guides.Contains(guideId))
            {
                s.player.guides.Add(guideId);
                Program.Log("guide " + guideId + " finished: player " + s.player.id);
            }
        }
    }
}
