/*
 * Deserialization target for a reply that holds a leagues array of League objects.
 */
using System.Collections.Generic;

namespace CALDAVIO
{
	public class LeagueResponseData
	{
		public List<League> leagues { get; set; }
	}
}
