// The stand-in game server's answers for the story stage battles and in-battle play (jobs 35-38 and 62).
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class WebServer
	{
		object answerBattle(string name, Dictionary<string, object> req, Player p)
		{
			switch (name)
			{
			}
			return null;
		}
	}
}
