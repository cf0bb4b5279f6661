/*
 * Tests of the tweety SDK through the calls the game makes. Custom configurations are written at run
 * time into a temp folder that stands for the CDN; Boot starts the SDK on the current data folder
 * as a new game start does, so a second Boot sees the backup, the prefs and TweetyData.dat of the first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using tweety;
using tweety.Config;
using tweety.Content;
using tweety.CrossPromo;
using tweety.Utils;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test gets its own instance, so every test has its own temp CDN folder in cdn. The shared
/// SDK state is reset through World.Fresh and Boot instead.
/// </summary>
public class TweetyTests
{
	/// <summary>
	/// These are two networks for two ad types: type 1 is interstitial, weighted 60/40, and type 2
	/// is video, weighted 50/50. Single quotes become double quotes in Serve.
	/// </summary>
	const string Nets = "{'network_id':'1','type_id':'1','network_iid':'unity_ads','type_iid':'interstitial','weight':'60'},"
		+ "{'network_id':'2','type_id':'1','network_iid':'applovin_maxsdk','type_iid':'interstitial','weight':'40'},"
		+ "{'network_id':'1','type_id':'2','network_iid':'unity_ads','type_iid':'video','weight':'50'},"
		+ "{'network_id':'2','type_id':'2','network_iid':'applovin_maxsdk','type_iid':'video','weight':'50'}";
	/// <summary>
	/// This is the real 4x4 image from the stub CDN. Serve copies it for files given as "PNG", so
	/// the cross-promo tests can check a width of 4.
	/// </summary>
	static readonly string Png = Path.Combine(World.Cdn, "promo", "other-game.png");
	readonly string cdn = Path.Combine(Path.GetTempPath(), "tweety-tests", Guid.NewGuid().ToString("N"));

	/// <summary>
	/// The doubled braces are literal JSON braces. Only config_ts can be changed, so a test can
	/// break timestamp parsing while the other timestamps stay at '1'.
	/// </summary>
	static string Config(string meta, string content = "", string networks = Nets, string ts = "1") =>
		$"{{'app_id':'YOUR_TWEETY_ID','config_ts':'{ts}','adn_ts':'1','cdn_ts':'1','meta_ts':'1','networks':[{networks}],'content':[{content}],'meta':[{meta}]}}";

	/// <summary>
	/// This reads arguments as key/value pairs. For example, Meta("a","1","b","2") gives two
	/// objects joined by a comma, and Meta() gives an empty string. An odd last argument is dropped
	/// by the integer division.
	/// </summary>
	static string Meta(params string[] kv) =>
		string.Join(",", Enumerable.Range(0, kv.Length / 2).Select(i => $"{{'key':'{kv[2 * i]}','value':'{kv[2 * i + 1]}'}}"));

	/// <summary>
	/// Every item ends with a comma that Serve removes before "]". Tests change filets, metats or
	/// url to decide whether a cached entry is fetched again.
	/// </summary>
	static string Item(string name, string type, string file, string limit = "3", string url = "u", string validto = "0", string filets = "1", string metats = "1") =>
		$"{{'name':'{name}','type':'{type}','file':'{file}','validto':'{validto}','limit':'{limit}','url':'{url}','metats':'{metats}','filets':'{filets}'}},";

	/// <summary>Serves the config and files ("path=text", text PNG for the 4x4 image) from the temp CDN.</summary>
	void Serve(string config, params string[] files) {
		// The config is read from a folder named after the app id, so that folder is created
		// first.
		Directory.CreateDirectory(Path.Combine(cdn, "YOUR_TWEETY_ID"));
		// Removing ",]" drops the trailing comma of the last Item. Empty networks or content
		// become "[]".
		File.WriteAllText(Path.Combine(cdn, "YOUR_TWEETY_ID", "config.json"), config.Replace(",]", "]").Replace('\'', '"'));
		// Only the text between the first and second '=' is written.
		foreach (string[] f in files.Select(f => f.Split('='))) {
			if (f[1] == "PNG") File.Copy(Png, Path.Combine(cdn, f[0]), true);
			else File.WriteAllText(Path.Combine(cdn, f[0]), f[1]);
		}
		// This points both hosts at this test's folder instead of the stub CDN set by World.Fresh.
		// The mapping lasts until the next Fresh or Serve.
		Environment.SetEnvironmentVariable("UNITY_URL_MAP", $"https://config-cdn.example=file://{cdn},https://cdn.tweety.example=file://{cdn}");
	}

	/// <summary>Starts the SDK as the game does and lets the downloads finish; what OnInitializationCompleted told.</summary>
	static bool? Boot() {
		Host.Reset();
		// This drops the handlers left by earlier Boots in the same test, so a second Boot does
		// not run them again.
		ConfigurationDownloader.OnDownloadConfigCompleted = delegate { };
		// This stays null if completion is never reported within the ticks, so a test can tell "no
		// answer" apart from a failed start.
		bool? result = null;
		Action<bool> completed = ok => result = ok;
		// The handler is subscribed before Initialize, so a completion raised during Initialize is
		// still caught.
		Tweety.OnInitializationCompleted += completed;
		try {
			Tweety.Initialize("YOUR_TWEETY_ID", false);
			// The names match the network_iid values in the configs, tying each config entry to a
			// network class.
			TweetyAdsManager.SetIdForAd("unity_ads", typeof(tweety.Ads.Networks.AdsNetworkUnity));
			TweetyAdsManager.SetIdForAd("applovin_maxsdk", typeof(tweety.Ads.Networks.ApplovinMaxSdk.AdsNetworkApplovinMaxSdk));
			for (int i = 0; i < 5; i++) Host.Tick(1 / 60f);
		} finally {
			// The handler is removed even on an exception, so later Boots never write into this
			// closure.
			Tweety.OnInitializationCompleted -= completed;
		}
		return result;
	}

	/// <summary>
	/// Each call advances the SDK's picker, so Next(4) shows the order of four successive picks.
	/// </summary>
	static string Next(int count = 1) =>
		string.Join(" ", Enumerable.Range(0, count).Select(_ => Tweety.NextAdNetworkForType("interstitial").NetworkName));

	/// <summary>
	/// The test files are written as text, so their bytes are read back as UTF-8.
	/// </summary>
	static string Text(ContentAsset asset) => Encoding.UTF8.GetString(asset.Bytes);

	[Fact]
	public void InitializeDownloadsTheConfigAndFallsBackToTheBackupThenToTheDefault() {
		World.Fresh();
		Assert.True(Boot());
		Assert.Equal("3", Tweety.GetMetadataValueRaw("show_type"));
		// Only the config host is remapped. The saved copy of the first Boot's config must then
		// answer.
		Environment.SetEnvironmentVariable("UNITY_URL_MAP", "https://config-cdn.example=file:///nonexistent-cdn");
		Assert.True(Boot());
		Assert.Contains("trying to reach a backup", World.Log);
		Assert.Equal("3", Tweety.GetMetadataValueRaw("show_type"));
		// A new data folder with no CDN has no backup, so the SDK can only use its defaults.
		World.Fresh(cdn: false);
		Assert.False(Boot());
		Assert.Contains("default behaviour is enabled", World.Log);
		Assert.False(Tweety.HasMetadataKey("show_type"));
	}

	[Fact]
	public void MetadataIsFoundAndConverted() {
		World.Fresh();
		Assert.True(Boot());
		Assert.True(Tweety.HasMetadataKey("interstitial_delay"));
		Assert.False(Tweety.HasMetadataKey("missing"));
		// The int default makes the generic call convert "60" to a number.
		Assert.Equal(60, Tweety.GetMetadataValue("interstitial_delay", 0));
		Assert.True(Tweety.GetMetadataValue("show_type", true)); // "3" is no bool: the given default
		Assert.Equal("30", Tweety.GetMetadataValueRaw("interstitial_gameover_delay"));
		Assert.Null(Tweety.GetMetadataValueRaw("missing"));
	}

	[Fact]
	public void AdNetworksAreListedAndTheNextFollowsTheShowBehaviourAndReports() {
		World.Fresh();
		Assert.True(Boot());
		Assert.Equal(new[] { "interstitial", "video" }, Tweety.SupportedAdsTypes.Select(t => t.TypeName).OrderBy(n => n));
		Assert.Equal(new[] { "applovin_maxsdk", "unity_ads" }, Tweety.SupportedAdsNetworks.Select(n => n.NetworkName).OrderBy(n => n));
		Assert.Equal(2, Tweety.GetSupportedAdsNetworksForType("video").Count());
		Assert.True(Tweety.IsAdNetworkSupported("unity_ads"));
		Assert.False(Tweety.IsAdTypeSupported("banner"));
		Assert.Equal("unity_ads", Next()); // show_type 3: the heavier first, a failed one skipped
		Tweety.ReportAdNetworkFail("interstitial", "unity_ads");
		// Type id 1 is interstitial in the stub networks, so this picks the same way as by name.
		Assert.Equal("applovin_maxsdk", Tweety.NextAdNetworkForType(1).NetworkName);
		Tweety.ReportAdNetworkSuccess("interstitial", "applovin_maxsdk");
		// After the success report, the pick goes back to unity_ads.
		Assert.Equal("unity_ads", Next());
		// An unknown type gives a network with id -1 instead of null.
		Assert.Equal(-1, Tweety.NextAdNetworkForType("banner").NetworkId);
	}

	[Fact]
	public void InterstitialWaitsTheFirstBootThenShowsThroughTheNetworksAndWaitsItsDelay() {
		World.Fresh();
		// interstitial_first_boot is compared with game time. Boot ticks about 0.08 s and Tick(2)
		// brings it to about 2.08, so the first show at 126 is still refused.
		int firstBoot = (int)Time.time + 50;
		Serve(Config(Meta("show_type", "3", "interstitial_first_boot", firstBoot.ToString(), "interstitial_delay", "20", "interstitial_menu_delay", "5")));
		Assert.True(Boot());
		Host.Tick(2);
		int completed = 0, failed = 0;
		Assert.False(TweetyAdsManager.HasInterstitial("menu"));
		// The refused show calls its fail callback. That is the single failure counted at 134.
		Assert.False(TweetyAdsManager.ShowInterstitial(() => completed++, () => failed++, "menu"));
		// About 51.08 s of game time has now passed, which is beyond the first boot time of +50.
		Host.Tick(49);
		Assert.True(TweetyAdsManager.HasInterstitial("menu"));
		Assert.True(TweetyAdsManager.ShowInterstitial(() => completed++, () => failed++, "menu"));
		Assert.Contains("unity_ads: interstitial shown", World.Log);
		// the first network is loading its next ad, so the retry goes to the other
		Assert.True(TweetyAdsManager.ShowInterstitial(() => completed++, () => failed++, "pause"));
		Assert.Contains("applovin_maxsdk: interstitial shown", World.Log);
		Assert.Equal((2, 1), (completed, failed));
		// Six seconds is more than the menu delay of 5 but less than the interstitial_delay of 20
		// that "pause" falls back to, since "pause" has no key of its own.
		Host.Tick(6);
		Assert.True(TweetyAdsManager.HasInterstitial("menu"));
		Assert.False(TweetyAdsManager.HasInterstitial("pause"));
		// 6 + 15 = 21 seconds, which is past the 20-second delay.
		Host.Tick(15);
		Assert.True(TweetyAdsManager.HasInterstitial("pause"));
	}

	[Fact]
	public void RewardedVideoCompletesOrFailsWhenNoNetworkHasOne() {
		World.Fresh();
		Assert.True(Boot());
		Host.Tick(2);
		int completed = 0, failed = 0;
		Assert.True(TweetyAdsManager.HasRewardedVideo());
		// Each network shows one video and then reloads. The third show at 154 finds none and
		// fails, giving (2, 1).
		Assert.True(TweetyAdsManager.ShowRewardedVideo(() => completed++, () => failed++));
		Assert.True(TweetyAdsManager.ShowRewardedVideo(() => completed++, () => failed++));
		Assert.Contains("unity_ads: rewarded video shown", World.Log);
		Assert.Contains("applovin_maxsdk: rewarded video shown", World.Log);
		Assert.False(TweetyAdsManager.HasRewardedVideo());
		Assert.False(TweetyAdsManager.ShowRewardedVideo(() => completed++, () => failed++));
		Assert.Equal((2, 1), (completed, failed));

		// This Boot keeps the same data folder, but the new config lists no networks, so every ad
		// call fails.
		Serve(Config(Meta("interstitial_first_boot", "0"), networks: "")); // no ad type enabled
		Assert.True(Boot());
		Assert.False(TweetyAdsManager.HasRewardedVideo());
		Assert.False(TweetyAdsManager.HasInterstitial());
		Assert.False(TweetyAdsManager.ShowRewardedVideo(() => completed++, () => failed++));
		Assert.Equal((2, 2), (completed, failed));
	}

	[Fact]
	public void BannerShowsAndHides() {
		World.Fresh();
		Assert.True(Boot());
		// One network shows the banner, but hiding reaches both, as the two log checks show.
		Assert.True(TweetyAdsManager.ShowBanner());
		Assert.Contains(": banner shown", World.Log);
		TweetyAdsManager.HideBanner();
		Assert.Contains("unity_ads: banner hidden", World.Log);
		Assert.Contains("applovin_maxsdk: banner hidden", World.Log);
	}

	[Fact]
	public void ContentIsDownloadedCachedAndFound() {
		World.Fresh();
		string config = Config(Meta(), Item("pic", "image", "pic.bin") + Item("clip", "video", "clip.mp4"));
		Serve(config, "pic.bin=v1");
		Assert.True(Boot());
		Assert.True(Tweety.GetAsset("pic", out ContentAsset pic));
		Assert.Equal("v1", Text(pic));
		// The entry is listed but has no bytes.
		Assert.True(Tweety.GetAsset("clip", out ContentAsset clip)); // a video is not downloaded
		Assert.Null(clip.Bytes);
		Assert.False(Tweety.GetAsset("none", out _));
		// This file is the cache that a later Boot on the same folder reads.
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "TweetyData.dat")));
		// This call has no Boot reset, so the handlers from the first start stay attached.
		Tweety.Initialize("YOUR_TWEETY_ID"); // again in the same run, as a reloaded scene does
		for (int i = 0; i < 5; i++) Host.Tick(1 / 60f);
		Assert.DoesNotContain("Saving: \n", World.Log); // the config download is no asset
		// The config is unchanged and only the file differs.
		Serve(config, "pic.bin=v2");
		Assert.True(Boot());
		Assert.True(Tweety.GetAsset("pic", out pic));
		Assert.Equal("v1", Text(pic)); // unchanged entry: from the cache
	}

	[Fact]
	public void CrossPromoChoosesAnActiveVideoWithItsStaticFrameAndAClickEndsItsTarget() {
		World.Fresh();
		// This is a validity end one day ahead, in seconds.
		string later = (TimeUtils.NowSeconds() + 86400).ToString();
		// Both videos have the target "x", so one click covers both.
		Serve(Config(Meta(), Item("crosspromo_a", "video", "a.mp4", url: "x") + Item("crosspromo_b", "video", "b.mp4", url: "x", validto: later)
			+ Item("crosspromostatic_a", "image", "a.png") + Item("crosspromostatic_b", "image", "b.png")), "a.png=PNG", "b.png=PNG");
		Assert.True(Boot());
		Assert.True(Tweety.CrossPromoInitialized);
		CrossPromoData data = Tweety.GetPromoData();
		Assert.StartsWith("crosspromo_", data.VideoAsset.Id);
		Assert.Equal(4, data.StaticFrame.width);
		Assert.Equal(2, data.ShowCounter); // limit 3, one show
		Tweety.CrossPromoAdClicked(data);
		// The click is checked after a fresh start on the same data folder.
		Assert.True(Boot());
		Assert.Null(Tweety.GetPromoData()); // both videos promote the clicked target
	}

	[Fact]
	public void ABrokenPromoImageParsesToNoData() {
		World.Fresh();
		var parser = new CrossPromoDataParser();
		var parsed = new List<CrossPromoData>();
		parser.OnFinishedParsing += parsed.Add;
		// The three bytes are no image. The parser still reports exactly once, and it reports
		// null.
		parser.Parse(new ContentAsset { Id = "crosspromostatic_q", Type = ContentType.Image, Bytes = new byte[] { 1, 2, 3 } });
		Assert.Null(Assert.Single(parsed));
	}

	[Fact]
	public void InterstitialDelayDefaultsTo60SecondsAndANegativeOneNeverShows() {
		World.Fresh();
		// "ddef" has no delay key, so it uses the 60-second default. The key for "dneg" is -1.
		Serve(Config(Meta("interstitial_first_boot", "0", "interstitial_dneg_delay", "-1")));
		Assert.True(Boot());
		Host.Tick(2);
		int failed = 0;
		// Null callbacks are accepted here.
		Assert.True(TweetyAdsManager.ShowInterstitial(null, null, "ddef"));
		// About 59 s have passed since the show, which is still under 60. After Tick(2) it is
		// about 61.
		Host.Tick(59);
		Assert.False(TweetyAdsManager.HasInterstitial("ddef"));
		Host.Tick(2);
		Assert.True(TweetyAdsManager.HasInterstitial("ddef"));
		Assert.False(TweetyAdsManager.HasInterstitial("dneg"));
		// A location with a delay of -1 is refused, and its fail callback runs.
		Assert.False(TweetyAdsManager.ShowInterstitial(null, () => failed++, "dneg"));
		Assert.Equal(1, failed);
	}

	[Fact]
	public void EachShowBehaviourPicksNetworksInItsOrder() {
		// Each call starts a new world with three interstitial networks. Their ids equal their
		// weights, so the ids stay unique.
		void Networks(params string[] meta) {
			World.Fresh();
			string Net(string name, string weight) =>
				$"{{'network_id':'{weight}','type_id':'1','network_iid':'{name}','type_iid':'interstitial','weight':'{weight}'}}";
			Serve(Config(Meta(meta), networks: Net("lo", "10") + "," + Net("hi", "30") + "," + Net("mid", "20")));
			Assert.True(Boot());
		}
		Networks("show_type", "1");
		// show_type 1 picks by falling weight and then starts over.
		Assert.Equal("hi mid lo hi", Next(4));
		// Keys named after networks set their repeat counts in show_type 2. For example, after hi
		// fails, the picks are mid ×3, lo once (it has no key), then hi ×2.
		Networks("show_type", "2", "hi", "2", "mid", "3");
		Assert.Equal("hi", Next());
		Tweety.ReportAdNetworkFail("interstitial", "hi");
		Assert.Equal("mid mid mid lo hi hi mid", Next(7));
		Networks("show_type", "3");
		Tweety.ReportAdNetworkFail("interstitial", "hi");
		Tweety.ReportAdNetworkFail("interstitial", "mid");
		Tweety.ReportAdNetworkFail("interstitial", "lo");
		Assert.Equal("hi", Next()); // all failed: a new round
		// When every count is zero, a network is still returned.
		Networks("show_type", "2", "hi", "0", "mid", "0", "lo", "0");
		Assert.Equal("hi", Next());
		Networks("show_type", "0");
		// This makes 3000 weighted random draws. The expected counts are hi 1500, mid 1000 and lo
		// 500.
		string[] picks = Next(3000).Split(' ');
		Assert.InRange(picks.Count(p => p == "hi"), 1300, 1700); // weight 30 of 60
		Assert.InRange(picks.Count(p => p == "lo"), 350, 650);   // weight 10 of 60
	}

	[Fact]
	public void MetadataFirstEntryWinsAndAMissingKeyGivesTheDefault() {
		World.Fresh();
		Serve(Config(Meta("dup", "1", "dup", "2")));
		Assert.True(Boot());
		// Of the duplicate keys, the first entry wins.
		Assert.Equal(1, Tweety.GetMetadataValue("dup", 0));
		Assert.Equal(5, Tweety.GetMetadataValue("missing", 5));
	}

	[Fact]
	public void ConfigParseFailsOnBadTimestampsOrNetworkNumbersButOnlyLogsBadContentNumbers() {
		World.Fresh();
		// A config_ts that is not a number fails the whole start.
		Serve(Config(Meta(), ts: "soon"));
		Assert.False(Boot());
		Assert.Contains("timestamps parser error", World.Log);
		Serve(Config(Meta(), networks: "{'network_id':'one','type_id':'1','network_iid':'n','type_iid':'interstitial','weight':'1'}"));
		Assert.False(Boot());
		Assert.Contains("ads network parser error", World.Log);
		// An item with a bad limit is only logged. The metadata is still read.
		Serve(Config(Meta("k", "v"), Item("crosspromo_x", "video", "x.mp4", limit: "many")));
		Assert.True(Boot());
		Assert.Contains("content parse error", World.Log);
		Assert.Equal("v", Tweety.GetMetadataValueRaw("k"));

		CultureInfo culture = CultureInfo.CurrentCulture;
		// A weight of '0.5' must still parse as a half under a decimal-comma culture, so "hi" (2)
		// comes before "lo".
		CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // a decimal comma
		try {
			Serve(Config(Meta("show_type", "1"), networks: "{'network_id':'1','type_id':'1','network_iid':'lo','type_iid':'interstitial','weight':'0.5'},"
				+ "{'network_id':'2','type_id':'1','network_iid':'hi','type_iid':'interstitial','weight':'2'}"));
			Assert.True(Boot());
			Assert.Equal("hi lo", Next(2));
		} finally {
			// The culture is per-thread state, and later tests run on the same thread.
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void CachedContentIsFetchedAgainUpdatedOrDroppedAsTheConfigSays() {
		World.Fresh();
		Serve(Config(Meta(), Item("a", "image", "a.bin") + Item("b", "image", "b.bin") + Item("c", "image", "c.bin")), "a.bin=a1", "b.bin=b1", "c.bin=c1");
		Assert.True(Boot());
		// For "a", the new filets fetches a2. For "b", a new metats keeps the cached b1 bytes but
		// takes url u2. "c" is no longer listed and is dropped.
		Serve(Config(Meta(), Item("a", "image", "a.bin", filets: "2") + Item("b", "image", "b.bin", url: "u2", metats: "2")), "a.bin=a2", "b.bin=b2");
		Assert.True(Boot());
		Assert.True(Tweety.GetAsset("a", out ContentAsset a));
		Assert.Equal("a2", Text(a));
		Assert.True(Tweety.GetAsset("b", out ContentAsset b));
		Assert.Equal(("b1", "u2"), (Text(b), b.TargetUrl));
		Assert.False(Tweety.GetAsset("c", out _));
	}

	[Fact]
	public void CrossPromoSkipsExpiredUsedUpAndNonVideoAssets() {
		World.Fresh();
		// This video expired 60 s ago, and crosspromo_pic is an image, so no promo is found.
		Serve(Config(Meta(), Item("crosspromo_old", "video", "o.mp4", validto: (TimeUtils.NowSeconds() - 60).ToString())
			+ Item("crosspromo_pic", "image", "p.png")), "p.png=PNG");
		Assert.True(Boot());
		Assert.Null(Tweety.GetPromoData());
		// With a limit of 1, the first start uses the only show. The next start on the same folder
		// then finds nothing.
		Serve(Config(Meta(), Item("crosspromo_once", "video", "n.mp4", limit: "1")));
		Assert.True(Boot());
		Assert.Equal("crosspromo_once", Tweety.GetPromoData().VideoAsset.Id);
		Assert.True(Boot());
		Assert.Null(Tweety.GetPromoData());
	}
}
