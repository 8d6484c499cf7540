/*
 * Holds a studio's name, ID and games, and builds name arrays for selection lists.
 */
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
	public class Studio
	{
		public Studio(string name, string id, List<Game> games)
		{
			Name = name;
			ID = id;
			Games = games;
		}

		public string Name { get; private set; }

		public string ID { get; private set; }

		public List<Game> Games { get; private set; }

		public static string[] GetStudioNames(List<Studio> studios, bool addFirstEmpty = true)
		{
			if (studios == null)
			{
				// A null list yields only the "-" placeholder.
				return new string[] {"-"};
			}

			if (addFirstEmpty)
			{
				var options = new string[studios.Count + 1];
				options[0] = "-";
				var appendName = string.Empty;
				for (var i = 0; i < studios.Count; i++)
				{
					options[i + 1] = studios[i].Name + appendName;
					// Each later entry gets one more trailing space, so repeated names stay
					// distinct: "A","A" gives "-","A","A ".
					appendName += " ";
				}

				return options;
			}
			else
			{
				var options = new string[studios.Count];
				var appendName = string.Empty;
				for (var i = 0; i < studios.Count; i++)
				{
					options[i] = studios[i].Name + appendName;
					appendName += " ";
				}

				return options;
			}
		}

		public static string[] GetGameNames(int index, List<Studio> studios)
		{
			// The index is used without a range check, so an index outside the list throws.
			if (studios == null || studios[index].Games == null)
			{
				return new string[] {"-"};
			}

			var options = new string[studios[index].Games.Count + 1];
			options[0] = "-";
			var appendName = string.Empty;
			for (var i = 0; i < studios[index].Games.Count; i++)
			{
				options[i + 1] = studios[index].Games[i].Name + appendName;
				appendName += " ";
			}

			return options;
		}
	}
}
