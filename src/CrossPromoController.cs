using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Chooses the promotion the CrossPromo level shows. The promotions are listed in the text asset
/// CrossPromo/Promotions, one "image=link" per line ('#' starts a comment), and each image is the
/// texture CrossPromo/&lt;image&gt;. A promotion is shown on every promotionInterval-th visit, each
/// time the next one in the list; the interval and the counts are kept in PlayerPrefs, so they
/// carry over to later sessions. Once forceNoShowPromo is set, none is shown.
/// </summary>
public static class CrossPromoController {
	public class Promotion {
		public Texture image;
		public string DownloadableLink;

		public Promotion(Texture image, string downloadableLink) {
			this.image = image;
			this.DownloadableLink = downloadableLink;
		}
	}

	public static string StartingSceneName = "Menu";
	public static bool forceNoShowPromo = false;

	private static Promotion selectedPromotion;

	public static Promotion SelectedPromotion {
		get {
			return selectedPromotion;
		}
	}

	public static int promotionInterval {
		get {
			return PlayerPrefs.GetInt("CrossPromo_Interval", 1);
		}
		set {
			PlayerPrefs.SetInt("CrossPromo_Interval", value);
		}
	}

	public static bool SelectNewPromotion() {
		if(forceNoShowPromo) {
			return false;
		}

		int visits = PlayerPrefs.GetInt("CrossPromo_Visits", 0) + 1;
		List<Promotion> promotions = LoadPromotions();
		if(visits < promotionInterval || promotions.Count == 0) {
			PlayerPrefs.SetInt("CrossPromo_Visits", visits);
			return false;
		}

		int index = (PlayerPrefs.GetInt("CrossPromo_Last", -1) + 1) % promotions.Count;
		PlayerPrefs.SetInt("CrossPromo_Last", index);
		PlayerPrefs.SetInt("CrossPromo_Visits", 0);
		selectedPromotion = promotions[index];
		return true;
	}

	private static List<Promotion> LoadPromotions() {
		List<Promotion> promotions = new List<Promotion>();
		TextAsset list = Resources.Load("CrossPromo/Promotions", typeof(TextAsset)) as TextAsset;
		if(list != null) {
			foreach(string entry in list.text.Split('\n')) {
				string line = entry.Trim();
				int split = line.IndexOf('=');
				if(line.StartsWith("#") || split <= 0) {
					continue;
				}
				Texture image = Resources.Load("CrossPromo/" + line.Substring(0, split), typeof(Texture2D)) as Texture;
				promotions.Add(new Promotion(image, line.Substring(split + 1)));
			}
		}
		return promotions;
	}
}
