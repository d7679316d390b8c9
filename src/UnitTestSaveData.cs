/*
 * ScriptableObject asset holding nine numbered groups, each an int ID with a ready-effect and a
 * skill-effect GameObject: normal attack, wide normal attack, skill and six attack skills. Being a
 * ScriptableObject, it is stored as a project asset rather than attached to scene objects.
 */
using UnityEngine;


public class UnitTestSaveData : ScriptableObject
{
	//1
	public int normalAtkID;
	public GameObject nAtkreadyEffect; 
	public GameObject nAtkskillEffect;
	//2
	public int normalWideAtkID;
	public GameObject nWideAtkreadyEffect;
	public GameObject nWideAtkskillEffect;
	//3
	public int skillID;
	public GameObject readyEffect;
	public GameObject skillEffect;
	//4
	public int atkSkillID;
	public GameObject atkSkillReadyEffect;
	public GameObject atkSkillSkillEffect;
	
	//5
	public int atkSkillID2;
	public GameObject atkSkillReadyEffect2;
	public GameObject atkSkillSkillEffect2;
	
	//6
	public int atkSkillID3;
	public GameObject atkSkillReadyEffect3;
	public GameObject atkSkillSkillEffect3;
	
	//7
	public int atkSkillID4;
	public GameObject atkSkillReadyEffect4;
	public GameObject atkSkillSkillEffect4;
	
	//8
	public int atkSkillID5;
	public GameObject atkSkillReadyEffect5;
	public GameObject atkSkillSkillEffect5;

	//9
	public int atkSkillID6;
	public GameObject atkSkillReadyEffect6;
	public GameObject atkSkillSkillEffect6;
}
