/*
 * JSON reply models for the country list: a countries array whose entries carry name, image and id
 * strings.
 */
using System.Collections.Generic;

namespace CALDAVIO 
{
	public class CountryResponseData
	{
		public List<CountryDetails> countries { get; set; }
	}

	public class CountryDetails
	{
		public string Country { get; set; }
		public string image { get; set; }

        public string CountryId { get; set; }
	}
}
