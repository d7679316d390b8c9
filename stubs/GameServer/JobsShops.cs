// The stand-in game server's answers for the gacha, shop, billing, event and mission jobs (section 3).
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class WebServer
	{
		object answerShops(string name, Dictionary<string, object> req, Player p)
		{
			switch (name)
			{
			}
			return null;
		}
	}
}
