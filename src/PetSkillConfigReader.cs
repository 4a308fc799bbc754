/*
 * Lazily created singleton reader tied to the PetSkill_Base config name; its Init only returns
 * early when data is already held.
 */
using UnityEngine;
using DYConfigLib;

public class PetSkillConfigReader : BaseConfigReader{

	private static PetSkillConfigReader instance = null;
	private const string CONFIG_NAME = "PetSkill_Base";

	public static PetSkillConfigReader Instance {
		get {
			if (instance == null) {
				instance = new PetSkillConfigReader ();
			}
			return instance;
		}
	}
	
	public PetSkillConfigReader(){
		
	}
	
	public override void Init(){
		
		if (GetDataCount() > 0) {
			return;
		}
	}
}
