/*
 * Chooses the research table sprite from the research tech level and records tutorial flags on
 * interaction. The sprite is refreshed when villagers are ready and on research upgrades.
 */
using UnityEngine;

public class ResearchTable : InteractiveObject 
{
    public ResearchTable()
    {
    }
    
    void OnEnable()
    {
        EventManager.Game.VillagersReady += HandleGameReady;
        EventManager.Game.TechLevelUpgraded += HandleTechLevelUpgraded;
    }
    
    void OnDisable()
    {
        EventManager.Game.VillagersReady -= HandleGameReady;
        EventManager.Game.TechLevelUpgraded -= HandleTechLevelUpgraded;
    }
    
    void HandleGameReady()
    {
        // The level shown is the research state plus one, capped at 4: state 0 shows level1, and
        // state 3 or higher shows level4.
        int state = GameSave.GetResearchState(SkillType.research);
        state++;
        if(state > 4)
        {
            state = 4;
        }
        mySprite.sprite = AssetLoader.GetSprite("ResearchArea-ResearchTable_level" + state.ToString(), this);
    }

    private void HandleTechLevelUpgraded(SkillType skill)
    {
        if(skill == SkillType.research)
        {
            HandleGameReady();
        }
    }
    
    public override string ObjectType
    {
        get 
        { 
            return "ResearchTable"; 
        }
    }

    public override Vector2 GetStandPoint(Villager source=null)
    {
        if(standPoints.Count > 0)
            return standPoints[RandomController.GetInt(standPoints.Count, 0)];
            
        return new Vector2(0,0);
    }

    public override bool InteractWithObject(Vector3 source, InteractiveObject other, bool userInteraction)
    {
        bool ret = base.InteractWithObject(source, other, userInteraction);
        // Only a successful interaction records a flag, and at most one: ResearchTable is checked
        // before ResearchTable2.
        if(ret)
        {
            if(Tutorial.TutorialController.IsListeningForFlag("ResearchTable"))
            {
                GameSave.TriggerOnce("ResearchTable");
            }
            else if (Tutorial.TutorialController.IsListeningForFlag("ResearchTable2"))
            {
                GameSave.TriggerOnce("ResearchTable2");
            }
        }

        return ret;

    }
}
