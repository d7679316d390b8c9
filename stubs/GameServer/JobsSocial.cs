// The stand-in game server's answers for the social, guild and ranking jobs (section 7).
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class WebServer
	{
		object answerSocial(string name, Dictionary<string, object> req, Player p)
		{
			switch (name)
			{
			}
			return null;
		}
	}
}
