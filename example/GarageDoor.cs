using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// The garage door (GoToRace): its two door leaves, its sound, the camera's path out through
		// it, and the map buttons of the map picker (one per map of GeneralSettings, in its order).
		static void GarageDoor(GarageManager garage, CameraRelocator relocator)
		{
			GoToRace door = Add<GoToRace>("GarageDoor");
			door.transform.position = new Vector3(-4, 2, -7);
			door.CameraRotation = 90;
			door.GoToRaceExitRotation = 180;
			door.CameraRelocator = relocator;
			door.RightGarageDoor = Add<Animation>("RightDoor", door.gameObject);
			door.LeftGarageDoor = Add<Animation>("LeftDoor", door.gameObject);
			Sound(door.gameObject, SoundData.Catagory_Sound.CatagoryEnum.Garage).GarageCatagory = SoundData.Catagory_Garage.CatagoryEnum.GarageDoorOpen;
			iTweenPath path = door.gameObject.AddComponent<iTweenPath>();
			path.pathName = "GoToRacePath";
			path.localNodes.AddRange(new[] { new Vector3(0, 0.2f, 5), new Vector3(0, -0.5f, 0), new Vector3(0, -0.5f, -6) });
			Set(relocator, "GarageDoor", door);
			garage.MapSelector.NotEnoughGoldDialogIndex = 174;

			for (int map = 1; map <= GeneralSettings.Instance.Maps.MapList.Length; map++)
			{
				tk2dUIItem item = Add<tk2dUIItem>("Map" + map, garage.MapSelector.gameObject);
				item.gameObject.AddComponent<BoxCollider>();
				GameObject sprite = Obj("Sprite", item.gameObject);
				sprite.AddComponent<tk2dSprite>();
				Add<tk2dTextMesh>("Price", Obj("GoldIcon", sprite));
			}
		}
	}
}
