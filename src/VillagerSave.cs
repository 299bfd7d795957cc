/*
 * Serializable record of one villager: identity, appearance pieces and their starting values,
 * skills, health, status flags, likes and dislikes, family data and timestamps. Three constructors
 * build villagers. The first takes explicit appearance pieces and leaves ids unset, the second
 * sets one skill value and takes free ids from GameSave, and the third copies another villager
 * with new ids and a new first name. Likes and dislikes are drawn from 21 category values, and
 * dislikes come only from values not already liked. The age properties convert elapsed seconds
 * since birthDay into game years, and a birthDay of tick 0 means age 0.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class contains all data related to a saved villager. Any information that is dynamic and
/// could be changed by the player in gameplay should be in this class.
/// </summary>
[Serializable]
public class VillagerSave : IComparable<VillagerSave>, IComparable<int>, ISaveObjectListObject
{
    /// <summary>
    /// Read-only alias of listIndex. JSON skips it so that the position is stored only once.
    /// </summary>
    [JsonIgnore]
    public int index { get { return listIndex; } }

    /// <summary>
    /// id and uniqueId stay -1 unless a constructor assigns them. The first constructor explicitly
    /// leaves both at -1.
    /// </summary>
    public int id = -1;
    public int uniqueId = -1;
    /// <summary>
    /// Set only through SetIndex. The copy constructor does not carry it over, so a copy starts at
    /// -1.
    /// </summary>
    public int listIndex = -1;

    /// <summary>
    /// skin items
    /// </summary>
    public int audioTone = 0;

    /// <summary>
    /// The first constructor assigns necklace, but the copy constructor does not, so a copy keeps
    /// the empty default.
    /// </summary>
    public string necklace = String.Empty;

    public string necklaceSkin = String.Empty;

    public string headSkin = String.Empty;

    public string torsoSkin = String.Empty;

    public string hatSkin = String.Empty;

    public string hairSkin = String.Empty;

    public string legSkin = String.Empty;

    /// <summary>
    /// The original fields record the starting appearance. The first constructor sets them from its
    /// arguments, and the copy constructor falls back to the current piece when the source's value
    /// is empty.
    /// </summary>
    public string originalHair = string.Empty;
    public string originalHead = string.Empty;
    public string originalHat = string.Empty;
    public string originalTorso = string.Empty;
    public string originalLeg = string.Empty;


    /// <summary>
    /// Only a constructor changes this from none. The copy constructor picks male names only for
    /// male, and female names for every other value.
    /// </summary>
    public VillagerGender gender = VillagerGender.none;

    /// <summary>
    /// personality stuff
    /// </summary>
    public SkillSet skills = new SkillSet();

    /// <summary>
    /// 100 here, while the first two constructors start villagers at 90. The copy constructor
    /// copies the original's value.
    /// </summary>
    public int health = 100;

    public string predisposed = string.Empty;

    public bool disease = false;

    public bool chief = false;

    public bool enlighted = false;

    public bool autoBreed = false;

    public int reincarnation = 0;

    /// <summary>
    /// bio
    /// </summary>

    public string name = string.Empty;

    public List<VillagerLikes> likes = new List<VillagerLikes>();

    public List<VillagerLikes> dislikes = new List<VillagerLikes>();

    public string causeOfDeath = string.Empty;

    public string causeOfSickness = String.Empty;

    public int twins = 0;

    public int sourceId = -1;

    /// <summary>
    /// new DateTime(0) is tick 0. For birthDay, every age property treats that value as unset and
    /// returns 0.
    /// </summary>
    public DateTime lastProcessed = new DateTime(0);

    public DateTime birthDay = new DateTime(0);

    public DateTime deathDay = new DateTime(0);

    public DateTime impregnated = new DateTime(0);

    /// <summary>
    /// The copy constructor copies fatherSkill together with fatherSkillValue and fatherLastName.
    /// </summary>
    public SkillType fatherSkill;
    public int fatherSkillValue = 0;

    public string fatherLastName = String.Empty;

    /// <summary>
    /// pregnancy
    /// </summary>
    public bool isPregnant = false;

    /// <summary>
    /// default constructor
    /// </summary>
    public VillagerSave() { }

    /// <summary>
    /// game demo/tutorial constructor
    /// </summary>
	public VillagerSave(string name, SkillSet skills, VillagerGender gender, float age, string necklace, string headSkin, string torsoSkin, string legSkin, string _hatSkin, string _hairSkin)
    {
        // Ids are explicitly left unset here, unlike the other two constructors, which take free
        // ids from GameSave.
        this.id = -1;
        this.uniqueId = -1;

        this.name = name;

        // Builds a new SkillSet from the given one instead of keeping the caller's reference.
        this.skills = new SkillSet(skills);
        this.gender = gender;

        this.health = 90;

        this.audioTone = RandomController.GetInt(13);

        this.lastProcessed = GameSystem.GetVillageDateTime();

        // Sets birthDay back from the current village time by age converted to real seconds. For
        // example, age 20 with gameYearToRealSeconds of 3600 gives a birthDay 72,000 seconds
        // earlier.
        this.birthDay = this.lastProcessed.AddSeconds(-age * GameSettings.gameYearToRealSeconds);

        this.necklace = necklace;
        this.headSkin = headSkin;
        this.torsoSkin = torsoSkin;
        this.legSkin = legSkin;
        hatSkin = _hatSkin;
        hairSkin = _hairSkin;

        // These starting values later let the copy constructor carry the original appearance
        // forward. Necklace has no original counterpart.
        originalHair = _hairSkin;
        originalHat = _hatSkin;
        originalHead = headSkin;
        originalTorso = torsoSkin;
        originalLeg = legSkin;

        // Draws 0, 1 or 2 likes. The second roll happens only when the first passes, so with
        // chances of 50 and 30 the split is 50% none, 35% one and 15% two.
        int likingAmount = 0;
        if (RandomController.GetInt(100) < GameSettings.chanceOfFirstLike)
        {
            likingAmount = 1;
            if (RandomController.GetInt(100) < GameSettings.chanceOfSecondLike)
            {
                likingAmount++;
            }
        }
        // The pool holds all 21 category values. Each like is removed from it, so the dislikes
        // drawn from what remains never repeat a like.
        List<int> pool = new List<int>();
        for(int i = 0; i < 21; i++)
        {
            pool.Add(i);
        }
        // Likes are picked from the full set of 21, not from pool. Pool only restricts the
        // dislikes.
        List<int> selected = RandomController.GetRandomUniqueNumbers(21, likingAmount);
        for (int i = 0; i < selected.Count; i++)
        {
            this.likes.Add((VillagerLikes)selected[i]);
            pool.Remove(selected[i]);
        }
        // The dislike count uses the same two-step roll, independent of how many likes were drawn.
        likingAmount = 0;
        if (RandomController.GetInt(100) < GameSettings.chanceOfFirstLike)
        {
            likingAmount = 1;
            if (RandomController.GetInt(100) < GameSettings.chanceOfSecondLike)
            {
                likingAmount++;
            }
        }
        // Dislikes come only from the values left in pool after the likes were removed.
        selected = pool.GetRandom(likingAmount);
        for (int i = 0; i < selected.Count; i++)
        {
            this.dislikes.Add((VillagerLikes)selected[i]);
        }
    }

    /// <summary>
    /// tutorial constructor
    /// </summary>
    public VillagerSave(string name, SkillType skill, int skillAmount, VillagerGender gender, float age)
    {
        // Unlike the first constructor, this one takes fresh ids from GameSave before anything
        // else is set.
        this.id = GameSave.GetFreeVillagerID();
        this.uniqueId = GameSave.GetFreeVillagerUniqueID();
        DebugTool.LogWarning("VILLAGER SAVE CONST " + id);

        this.name = name;

        // Only the given skill is set on the default SkillSet. Appearance pieces and their
        // original values stay empty here.
        this.skills[skill] = skillAmount;

        this.lastProcessed = GameSystem.GetVillageDateTime();

        this.birthDay = this.lastProcessed.AddSeconds(-age * GameSettings.gameYearToRealSeconds);

        this.gender = gender;

        this.health = 90;

        this.audioTone = RandomController.GetInt(13);

        // Same like and dislike draw as the first constructor, so a dislike never repeats a like.
        int likingAmount = 0;
        if (RandomController.GetInt(100) < GameSettings.chanceOfFirstLike)
        {
            likingAmount = 1;
            if (RandomController.GetInt(100) < GameSettings.chanceOfSecondLike)
            {
                likingAmount++;
            }
        }
        List<int> pool = new List<int>();
        for (int i = 0; i < 21; i++)
        {
            pool.Add(i);
        }
        List<int> selected = RandomController.GetRandomUniqueNumbers(21, likingAmount);
        for (int i = 0; i < selected.Count; i++)
        {
            this.likes.Add((VillagerLikes)selected[i]);
            pool.Remove(selected[i]);
        }
        likingAmount = 0;
        if (RandomController.GetInt(100) < GameSettings.chanceOfFirstLike)
        {
            likingAmount = 1;
            if (RandomController.GetInt(100) < GameSettings.chanceOfSecondLike)
            {
                likingAmount++;
            }
        }
        selected = pool.GetRandom(likingAmount);
        for (int i = 0; i < selected.Count; i++)
        {
            this.dislikes.Add((VillagerLikes)selected[i]);
        }
    }

    /// <summary>
    /// cloning constructor
    /// </summary>
    /// <param name="original">villager to copy</param>
    public VillagerSave(VillagerSave original)
    {
        // The copy gets new ids. listIndex, necklace, necklaceSkin, enlighted, reincarnation,
        // sourceId and the two cause fields are not copied and keep their defaults.
        this.id = GameSave.GetFreeVillagerID();
        this.uniqueId = GameSave.GetFreeVillagerUniqueID();
        this.audioTone = original.audioTone;
        this.headSkin = original.headSkin;
        this.torsoSkin = original.torsoSkin;
        this.hatSkin = original.hatSkin;
        this.hairSkin = original.hairSkin;

        // Each original value falls back to the copy's current piece when the source's value is
        // null or empty. For example, an empty originalHair becomes the copied hairSkin.
        if (string.IsNullOrEmpty(original.originalHair))
        {
            originalHair = hairSkin;
        }
        else
        {
            originalHair = original.originalHair;
        }
        if (string.IsNullOrEmpty(original.originalHat))
        {
            originalHat = hatSkin;
        }
        else
        {
            originalHat = original.originalHat;
        }
        if (string.IsNullOrEmpty(original.originalHead))
        {
            originalHead = headSkin;
        }
        else
        {
            originalHead = original.originalHead;
        }
        if (string.IsNullOrEmpty(original.originalTorso))
        {
            originalTorso = torsoSkin;
        }
        else
        {
            originalTorso = original.originalTorso;
        }
        // this.legSkin is not assigned until after these checks, so this fallback reads
        // original.legSkin directly.
        if (string.IsNullOrEmpty(original.originalLeg))
        {
            originalLeg = original.legSkin;
        }
        else
        {
            originalLeg = original.originalLeg;
        }

        this.legSkin = original.legSkin;

        this.gender = original.gender;

        // Builds a new SkillSet from the original's instead of sharing its reference.
        this.skills = new SkillSet(original.skills);

        this.health = original.health;

        this.disease = original.disease;

        this.chief = original.chief;

        this.predisposed = original.predisposed;

        // Picks a new random first name from the list for the gender and appends the original's
        // last word. If the original's name is a single word, lastName is empty and the result
        // ends in a trailing space.
        this.name = (gender == VillagerGender.male ? DataStorage.VillagerNameCollection.MaleNames.GetRandom() : DataStorage.VillagerNameCollection.FemaleNames.GetRandom()) + " " + original.lastName;

        // New lists are created, so later edits to one villager's likes or dislikes don't change
        // the other's.
        this.likes = new List<VillagerLikes>(original.likes);

        this.dislikes = new List<VillagerLikes>(original.dislikes);

        this.lastProcessed = original.lastProcessed;

        this.birthDay = original.birthDay;

        this.deathDay = original.deathDay;
        
        this.isPregnant = original.isPregnant;

        this.impregnated = original.impregnated;

        this.fatherSkill = original.fatherSkill;
        this.fatherSkillValue = original.fatherSkillValue;
        this.fatherLastName = original.fatherLastName;

        this.twins = original.twins;

        this.autoBreed = original.autoBreed;
    }

    /// <summary>
    /// Rerolls likes and dislikes with the GameSettings odds: 50% for a first like, 30% for a
    /// second.
    /// </summary>
    public void SetNewLikesAndDislikes()
    {
        // Both lists are cleared first so that the reroll replaces the old entries instead of
        // adding to them.
        likes.Clear();
        dislikes.Clear();
        int likingAmount = 0;
        if (RandomController.GetInt(100) < GameSettings.chanceOfFirstLike)
        {
            likingAmount = 1;
            if (RandomController.GetInt(100) < GameSettings.chanceOfSecondLike)
            {
                likingAmount++;
            }
        }
        // Likes are drawn here before pool is built. The order makes no difference because the
        // likes draw never reads pool.
        List<int> selected = RandomController.GetRandomUniqueNumbers(21, likingAmount);
        List<int> pool = new List<int>();
         for(int i = 0; i < 21; i++)
        {
            pool.Add(i);
        }

        for (int i = 0; i < selected.Count; i++)
        {
            likes.Add((VillagerLikes)selected[i]);
            pool.Remove(selected[i]);
        }
        likingAmount = 0;
        if (RandomController.GetInt(100) < GameSettings.chanceOfFirstLike)
        {
            likingAmount = 1;
            if (RandomController.GetInt(100) < GameSettings.chanceOfSecondLike)
            {
                likingAmount++;
            }
        }
        selected = pool.GetRandom(likingAmount);
        for (int i = 0; i < selected.Count; i++)
        {
            dislikes.Add((VillagerLikes)selected[i]);
        }
    }

    /// <summary>
    /// Records the villager's list position, which index reads back.
    /// </summary>
    public void SetIndex(int index)
    {
        this.listIndex = index;
    }

    /// <summary>
    /// Cuts lastName's length from the end and trims spaces, so a three-word name keeps its first
    /// two words. When lastName is empty, the whole trimmed name is returned.
    /// </summary>
    [JsonIgnore]
    public string firstName
    {
        get
        {
            //parse name
            return this.name.Substring(0, this.name.Length - this.lastName.Length).TrimEnd(' ').TrimStart(' ');
        }
    }

    /// <summary>
    /// Returns the last space-separated word, or empty when the name has no space. A trailing space
    /// also gives empty, since the final split part is "".
    /// </summary>
    [JsonIgnore]
    public string lastName
    {
        get
        {
            //parse name
            string[] result = this.name.Split(' ');
            if (result.Length <= 1)
            {
                return string.Empty;
            }
            return result[result.Length - 1];
        }
    }

    /// <summary>
    /// Whole game years from birthDay to the current village time, rounded down. For example,
    /// 100,000 seconds at 1/3600 gives 27.7, which becomes 27.
    /// </summary>
    [JsonIgnore]
    public int age
    {
        get
        {
            if (this.birthDay == new DateTime(0))
            {
                return 0;
            }
            return Mathf.FloorToInt((float)GameSystem.GetVillageDateTime().Subtract(this.birthDay).TotalSeconds * GameSettings.realSecondsToGameYear);
        }
    }

    /// <summary>
    /// Same calculation as age, but measured to lastProcessed, which gives the age at the last
    /// processing time rather than now.
    /// </summary>
    [JsonIgnore]
    public int lastAge
    {
        get
        {
            if (this.birthDay == new DateTime(0))
            {
                return 0;
            }
            return Mathf.FloorToInt((float)this.lastProcessed.Subtract(this.birthDay).TotalSeconds * GameSettings.realSecondsToGameYear);
        }
    }

    /// <summary>
    /// Unrounded form of age, so 27.7 stays 27.7.
    /// </summary>
    [JsonIgnore]
    public float preciseAge
    {
        get
        {
            if (this.birthDay == new DateTime(0))
            {
                return 0f;
            }
            return (float)GameSystem.GetVillageDateTime().Subtract(this.birthDay).TotalSeconds * GameSettings.realSecondsToGameYear;
        }
    }

    /// <summary>
    /// Unrounded form of lastAge, measured to lastProcessed.
    /// </summary>
    [JsonIgnore]
    public float preciseLastAge
    {
        get
        {
            if (this.birthDay == new DateTime(0))
            {
                return 0f;
            }
            return (float)this.lastProcessed.Subtract(this.birthDay).TotalSeconds * GameSettings.realSecondsToGameYear;
        }
    }

    /// <summary>
    /// Orders villagers by id only. uniqueId plays no part in the comparison.
    /// </summary>
    public int CompareTo(VillagerSave to)
    {
        return this.id.CompareTo(to.id);
    }

    /// <summary>
    /// Compares this villager's id with a bare id value.
    /// </summary>
    public int CompareTo(int to)
    {
        return this.id.CompareTo(to);
    }
}
