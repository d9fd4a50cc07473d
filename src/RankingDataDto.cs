/*
 * Ranking replies: a plain list of entries, and the user's own ranking with an id and a count.
 */
using System;
using System.Collections.Generic;

public class RankingDataDto
{
	public List<RankingHimeStatus> ranking { get; set; }
}

public class RankingSelfDataDto
{
    public Int32                    rankingId { get; set; }
    public Int32                    count   { get; set; }
    public List<RankingHimeStatus>  ranking { get; set; }
}
