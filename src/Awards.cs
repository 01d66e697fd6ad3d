using Microsoft.Data.Sqlite;

/// <summary>
/// Backers' rewards: a code and an e-mail from the backers table give that backer's award.
/// </summary>
public static class Awards
{
	public class Backer
	{
		public string name;
		public string award;
	}

	/// <summary>The backer with this code and e-mail, or null.</summary>
	public static Backer InputCode(string text, string email)
	{
		using (SqliteConnection connection = ClientSQL.Open())
		{
			SqliteCommand select = connection.CreateCommand();
			select.CommandText = "SELECT name, award FROM backers WHERE code = $code AND email = $email";
			select.Parameters.AddWithValue("$code", text.Trim());
			select.Parameters.AddWithValue("$email", email.Trim());
			using (SqliteDataReader reader = select.ExecuteReader())
			{
				if (!reader.Read())
					return null;
				Backer backer = new Backer();
				backer.name = reader.GetString(0);
				backer.award = reader.GetString(1);
				return backer;
			}
		}
	}

	/// <summary>The award becomes an achievement of the profile.</summary>
	public static void AwardTo(Backer backer)
	{
		Achieve award = new Achieve();
		award.name = backer.award;
		award.type = AchieveTypes.basicWorld;
		award.progress = 1;
		award.showProgress = new int[] { 1, 1, 1 };
		Achievements.current[award.name] = award;
		HeroItems.Save();
	}
}
