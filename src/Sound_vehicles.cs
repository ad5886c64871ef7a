/*
 * Plays looping FMOD vehicle sounds and looks up vehicle AudioClips by name, reachable through the
 * static Instance set in Awake. PlayLoop stops all four emitters, parses the animal's GameObject
 * name into the vehicle enum and starts the matching emitter; GetAudioClip parses a name likewise
 * and indexes a clip array by the enum value.
 */
using UnityEngine;

public class Sound_vehicles : MonoBehaviour
{
	[SerializeField, Space(5), Header("count:16 Match with enum,could have null")]
	AudioClip[] vehicleSounds;
	[SerializeField]
	AudioClip[] startSounds;

	[SerializeField]
	FMODUnity.StudioEventEmitter emitterCar;
	[SerializeField]
	FMODUnity.StudioEventEmitter emitterSea;
	[SerializeField]
	FMODUnity.StudioEventEmitter emitterWind;
	[SerializeField]
	FMODUnity.StudioEventEmitter emitterAirscrew;
	public static Sound_vehicles Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
	}

	void OnDisable()
	{
		// Keeps any loop from playing on after the component is disabled.
		PlayLoop (false);
	}

	void StopLoopSound()
	{
		emitterCar.Stop ();
		emitterSea.Stop ();
		emitterWind.Stop ();
		emitterAirscrew.Stop ();
	}

	public void PlayLoop(bool bPlayOrStop,MyAnimal animal=null){
		// Stopping first keeps at most one loop playing; a stop request ends here.
		StopLoopSound ();
		if (!bPlayOrStop) {
			return;
		}

		// Case-insensitive, so a GameObject named "Feiji" still matches feiji.
		MyAnimal.AnimalName_vehicles enumName = (MyAnimal.AnimalName_vehicles)System.Enum.Parse (
                                                     typeof(MyAnimal.AnimalName_vehicles), animal.gameObject.name,true);
        print("------enumName: "+enumName);


        string fmodEventName = "event:/vehicle/car_loop" ; 
        // Vehicles not handled in the switch keep the car emitter.
        FMODUnity.StudioEventEmitter emitter = emitterCar; //默认：汽车
		switch (enumName) {
		case MyAnimal.AnimalName_vehicles.fanchuan:
		case MyAnimal.AnimalName_vehicles.kuaiting:
			fmodEventName="event:/vehicle/sea_loop";
			emitter = emitterSea;
			break;
		case MyAnimal.AnimalName_vehicles.zhishengfeiji:
			fmodEventName="event:/vehicle/airscrew_loop";
			emitter = emitterAirscrew;
			break;
		case MyAnimal.AnimalName_vehicles.zixingche:
			fmodEventName="event:/vehicle/silence";
			// Null skips Play below, so this vehicle stays silent.
			emitter = null;
			break;
		case MyAnimal.AnimalName_vehicles.feiji:
			fmodEventName="event:/vehicle/wind_loop";
			emitter = emitterWind;
			break;
		}

		if (bPlayOrStop) {
			print ("fmodEventName:" + fmodEventName);
			if (emitter) {
				emitter.Play ();
			}
		}
	}


	public AudioClip GetAudioClip(string vehicleName, int start_play)
	{   
		MyAnimal.AnimalName_vehicles enumName = MyAnimal.AnimalName_vehicles.unknow;

		try
		{
			enumName = (MyAnimal.AnimalName_vehicles)System.Enum.Parse(typeof(MyAnimal.AnimalName_vehicles), vehicleName, true);
		}
		catch
		{
			// Names outside the enum give null rather than throwing.
			return null;
		}

		// A start_play of 1 picks the start clip; any other value picks the loop clip.
		return  start_play==1? startSounds [(int)enumName] : vehicleSounds[(int)enumName];
	}
}
