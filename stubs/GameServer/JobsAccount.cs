// The stand-in game server's answers for the account, system and hub jobs (JOBS.md section 1).
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class WebServer
	{
		object answerAccount(string name, Dictionary<string, object> req, Player p)
		{
			switch (name)
			{
			}
			return null;
		}
	}
}
