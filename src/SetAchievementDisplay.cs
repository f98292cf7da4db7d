/*
 * Fills one achievement panel from the property manager when enabled. An unearned achievement has
 * its container and icon dimmed. The panel shows the title with the reward in credits, and a
 * description worded by whether the achievement is complete.
 */
using UnityEngine;

public class SetAchievementDisplay : MonoBehaviour {
    public int AchievementID; 
    public UISprite SelfAchievementContainer;
    public UISprite SelfAchievementIcon;
    public UILabel SelfAchievementTitle;
    public UILabel SelfAchievementLabel;

    private void OnEnable()
    {
        bool IsCompleted = PropertyManager.Instance.HasCompletedAchievement[AchievementID];
        // Alpha is 1 when completed; otherwise 0.6 for the container and 0.4 for the icon, so the
        // icon fades more than its frame.
        SelfAchievementContainer.alpha = IsCompleted ? 1.0f : 0.6f;
        SelfAchievementIcon.alpha = IsCompleted ? 1.0f : 0.4f;

        // The reward is stored as text and parsed to an int so it can take separators, e.g. 5000
        // becomes 5,000 in a culture using commas; non-numeric text makes int.Parse throw.
        string title = PropertyManager.Instance.GetAchievementOther(AchievementID, "title") + " (" + int.Parse(PropertyManager.Instance.GetAchievementOther(AchievementID, "reward")).ToString("n0") + " CR)";
        SelfAchievementTitle.text = title;

        string description = PropertyManager.Instance.GetAchievementDescription(AchievementID, IsCompleted);
        SelfAchievementLabel.text = IsCompleted==true ? "Already earned!\n" + description : description  + " to earn this achievement!";
    }
}
