// The stand-in game server's answers for the PvP jobs (section 5) and raids and bosses (section 6).
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class WebServer
	{
		object answerPvP(string name, Dictionary<string, object> req, Player p)
		{
			switch (name)
			{
			}
			return null;
		}
	}
}
