// The stand-in game server's answers for the PvE jobs 39-46.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class WebServer
	{
		object answerPvE(string name, Dictionary<string, object> req, Player p)
		{
			switch (name)
			{
			}
			return null;
		}
	}
}
