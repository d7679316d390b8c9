using System.Collections.Generic;

/// <summary>
/// Orders recommended guilds by guild index.
/// </summary>
public class RcmdGuildListCompare : IComparer<GuildListItem>
{
	public int Compare( GuildListItem _a, GuildListItem _b )
	{
		return _a.guildIDX.CompareTo( _b.guildIDX );
	}
}
