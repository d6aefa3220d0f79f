/*
 * Wraps Game Center calls that show achievements, report them, load a leaderboard and submit
 * scores. Awake subscribes to the auth and score-list events before calling init. OnDestroy
 * removes the same two handlers, so the static events keep no reference to a destroyed component.
 */
using UnityEngine;
using UnionAssets.FLE;

public class ios_gamecenter : MonoBehaviour {
	
	private GCLeaderBoard loadedLeaderBoard;
	
	private string current_ldb_id = string.Empty;
	
	public void show_achievements()
	{
		GameCenterManager.showAchievements ();
	}
	
	public void report_achievement(string ach)
	{
		// Progress is always submitted as 100.
		GameCenterManager.submitAchievement(100f, ach, true);
	}
	
	public void load_leaderboard(string ldb_name)
	{	
		Debug.Log("attempting load leadearboard "+ldb_name);
		GameCenterManager.loadScore(ldb_name,1,21,GCBoardTimeSpan.ALL_TIME, GCCollectionType.GLOBAL); 
	}
	
	/// <summary>
	/// arr[1] is the leaderboard id and arr[2] the score as text, which int.Parse turns into a
	/// number and which throws if it is not numeric; arr[0] is only logged.
	/// </summary>
	public void submit_score(string[] arr)
	{
		Debug.Log("submit score "+arr[0]+" "+arr[1]+" "+arr[2]);
		
		current_ldb_id = arr[1];
		GameCenterManager.reportScore(int.Parse(arr[2]), arr[1]);
	}
	
	void Awake()
	{
		GameCenterManager.OnAuthFinished  += OnAuthFinished;
		GameCenterManager.OnScoresListLoaded += OnScoresListLoaded;
		
		GameCenterManager.init ();
	}
	
	void OnDestroy()
	{
		GameCenterManager.OnAuthFinished  -= OnAuthFinished;
		GameCenterManager.OnScoresListLoaded -= OnScoresListLoaded;
	}
	
	//callbacks
	
	void OnAchievementsLoaded() {
		Debug.Log("Achievemnts was loaded from IOS Game Center");
		
		foreach(AchievementTemplate achievment in GameCenterManager.achievements) {
			Debug.Log(achievment.id + ":  " + achievment.progress);
		}
	}
	
	void OnAchievementsReset() {
		Debug.Log("All  Achievemnts was reseted");
	}
	
	private void OnAchievementProgress(CEvent e) {
		
		Debug.Log("OnAchievementProgress");
		
		AchievementTemplate achievement = e.data as AchievementTemplate;
		Debug.Log(achievement.id + ":  " + achievement.progress.ToString());
	}
	
	private void OnLeaderBoarScoreLoaded(CEvent e) 
	{
		
		Debug.Log("loaded leaderboard");
	}
	
	private void OnScoresListLoaded(ISN_Result res)
	{
		if(res.IsSucceeded)
		{
			Debug.Log("Scores loaded");
		} else {
			
			Debug.Log("Failed to load scores");
		}
	}
	
	void OnAuthFinished(ISN_Result res)
	{
		if(res.IsSucceeded) 
		{
		}
	}
}
