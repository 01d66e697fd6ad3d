/*
 * Shows a weapon-selection screen with two weapon images drawn as toggles. Once one is picked, a
 * button appears that makes the matching hero Hero.activeHero and removes the other hero. It then
 * saves the state into Level1_1 and loads it back from the profile's levelStart.dat. While the
 * screen is open it holds engine control, with the engine GUI replaced by a no-op.
 */
using UnityEngine;

public class MenuSelectWeapon : MonoBehaviour {
	
	enum SelectTypes {
		None,
		First,
		Second
	}

	SelectTypes selected;
	string lng_choise = ClientSQL.GetTranslate("Взять");
	
	public Texture firstWeapon;
	public Hero firstHero;
	
	public Texture secondWeapon;
	public Hero secondHero;
	
	public AudioClip soundSelect;
	public AudioClip music;
	public AudioClip nextLevelMusic;
	
	
	Vector2 buttonSize = new Vector2(120, 40);
	float margin = 64;
	
	void Awake() {
		Engine.DoNotLoadFromStream();
	}

	void Start () {
		Engine.OnEngineGUI = new VoidFunction(Global.NoAction);
		Engine.GetControll();
		if ( music ) SoundMaster.PlayMusic(music);
	}
	
	void OnGUI () {
		GUI.skin = Defaults.instance.gameSkin;
		
		// Side of each square: two squares and three margins must fit the width, and one square
		// and two margins the height. At 1024x768 this gives min(416, 640) = 416.
		float itemSideSize = Mathf.Min( (Screen.width - margin * 3) * 0.5f, Screen.height - margin * 2);
		// The left square ends half a margin left of the screen centre, so the pair is centred
		// with one margin between them.
		Rect pos = new Rect( (Screen.width - margin) * 0.5f - itemSideSize,
		                    (Screen.height - itemSideSize) * 0.5f,
		                    itemSideSize, itemSideSize);
		
		if ( GUI.Toggle(pos, selected == SelectTypes.First, firstWeapon, GUI.skin.GetStyle("ButtonSelectWeapon")) ) {
			if (selected != SelectTypes.First) SoundMaster.PlayUISound(soundSelect);
			selected = SelectTypes.First;
		}
		
		pos.x += pos.width + margin;
		
		if ( GUI.Toggle(pos, selected == SelectTypes.Second, secondWeapon, GUI.skin.GetStyle("ButtonSelectWeapon")) ) {
			if (selected != SelectTypes.Second) SoundMaster.PlayUISound(soundSelect);
			selected = SelectTypes.Second;
		}
		
		if (selected != SelectTypes.None) {
			
			// Centres the button horizontally and vertically in the strip below the squares.
			pos = new Rect( (Screen.width - buttonSize.x)  * 0.5f , pos.yMax + (Screen.height - pos.yMax - buttonSize.y) * 0.5f, buttonSize.x, buttonSize.y);
			
			if ( GUI.Button(pos, lng_choise) ) {
				SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
				if (selected == SelectTypes.First) {
					Hero.activeHero = firstHero;
					secondHero.RemoveFromArrays(false);
				} else {
					Hero.activeHero = secondHero;
					firstHero.RemoveFromArrays(false);
				}	
				
				// The level is saved first, so the load that follows reads the file just written
				// for this profile.
				Engine.SaveToLevel( LevelTypes.Level1_1, true, nextLevelMusic.name , Defaults.instance.soundSilent.name );
				Engine.LoadFrom(MenuLoad.savePath + Global.profile + "/levelStart.dat");
				
			}
		}        
	}
}
