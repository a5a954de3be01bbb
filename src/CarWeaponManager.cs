using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The garage: maps list slots to car ids, shows the chosen car or weapon model and places the camera.
/// </summary>
public class CarWeaponManager : MonoBehaviour {
	public Transform cameraTransform;
	/// <summary>
	/// One model per car id and one per weapon kind.
	/// </summary>
	public List<GameObject> carModels;
	public List<GameObject> weaponModels;
	
	/// <summary>
	/// The choose-car list: police cars in chase, sports cars in the other modes, then the off-road
	/// cars, which StartGame saves as both last police and last sports car.
	/// </summary>
	List<int> chooseCarIds = new List<int>();
	bool isChooseCarScreen;
	int cameraKind = 1;
	bool isCameraNear;
	
	public int changeToMainScreen(int carId){
		isChooseCarScreen = false;
		startCameraAction(1);
		return showCar(carId);
	}
	
	public void changeToChooseCarScreen(){
		isChooseCarScreen = true;
		startCameraAction(2);
		CarKind kind = GameState.Instance.gameModel == GameModel.chase ? CarKind.policeCar : CarKind.sportsCar;
		int cnt = kind == CarKind.policeCar ? GlobalDefine.POLICECARNUM : GlobalDefine.SPORTCARNUM;
		chooseCarIds.Clear();
		for(int i = 0; i < cnt; ++i){
			chooseCarIds.Add(getCarId(i, kind));
		}
		for(int i = 0; i < GlobalDefine.OFFROADCARNUM; ++i){
			chooseCarIds.Add(getCarId(i, CarKind.offRoadCar));
		}
	}
	
	/// <summary>
	/// Takes a car id on the main and hot sale screens, a list slot on the choose-car screen.
	/// </summary>
	public int changeToCar(int index){
		return showCar(isChooseCarScreen ? getCarId(index) : index);
	}
	
	public int changeToCar(int index, CarKind carKind){
		return showCar(getCarId(index, carKind));
	}
	
	public void changeToWeaPon(int index){
		for(int i = 0; i < weaponModels.Count; ++i){
			weaponModels[i].SetActiveRecursively(i == index);
		}
	}
	
	public int getCarIdLenth(){
		return chooseCarIds.Count;
	}
	
	public int getChooseCarScreenCarNum(){
		return chooseCarIds.Count;
	}
	
	public int getCarId(int slot){
		return chooseCarIds[slot];
	}
	
	/// <summary>
	/// Ids run police first, then sports, then off-road: sports slot 2 is id POLICECARNUM + 2.
	/// </summary>
	public int getCarId(int slot, CarKind carKind){
		if(carKind == CarKind.sportsCar){
			return GlobalDefine.POLICECARNUM + slot;
		}
		else if(carKind == CarKind.offRoadCar){
			return GlobalDefine.POLICECARNUM + GlobalDefine.SPORTCARNUM + slot;
		}
		return slot;
	}
	
	public CarKind getCarKind(int carId){
		if(carId >= GlobalDefine.POLICECARNUM + GlobalDefine.SPORTCARNUM){
			return CarKind.offRoadCar;
		}
		else if(carId >= GlobalDefine.POLICECARNUM){
			return CarKind.sportsCar;
		}
		return CarKind.policeCar;
	}
	
	public int getCarIndex(int carId){
		return carId - getCarId(0, getCarKind(carId));
	}
	
	/// <summary>
	/// A tap without drag: on a car page the camera moves between the far and the near place.
	/// </summary>
	public void startCameraAction(){
		if(cameraKind != 2){
			return;
		}
		isCameraNear = !isCameraNear;
		if(isCameraNear){
			setCamera(GlobalDefine.CameraNearPosition, GlobalDefine.CameraNearRotation);
		}
		else{
			setCamera(GlobalDefine.CameraFarPosition, GlobalDefine.CameraFarRotation);
		}
	}
	
	/// <summary>
	/// 1 main screen, 2 car page, -2 weapon page.
	/// </summary>
	public void startCameraAction(int kind){
		cameraKind = kind;
		isCameraNear = false;
		if(kind == 1){
			setCamera(GlobalDefine.MainScreenCameraFarPosition, GlobalDefine.MainScreenCameraFarRotation);
		}
		else if(kind == 2){
			setCamera(GlobalDefine.CameraFarPosition, GlobalDefine.CameraFarRotation);
		}
		else{
			setCamera(GlobalDefine.CameraGunPosition, GlobalDefine.CameraGunRotation);
		}
	}
	
	void setCamera(Vector3 position, Vector3 rotation){
		cameraTransform.position = position;
		cameraTransform.rotation = Quaternion.Euler(rotation);
	}
	
	/// <summary>
	/// Returns the arrow state: -1 first car, 1 last car, 0 both arrows.
	/// </summary>
	int showCar(int carId){
		for(int i = 0; i < carModels.Count; ++i){
			carModels[i].SetActiveRecursively(i == carId);
		}
		if(carId <= 0){
			return -1;
		}
		else if(carId >= GlobalDefine.POLICECARNUM + GlobalDefine.SPORTCARNUM + GlobalDefine.OFFROADCARNUM - 1){
			return 1;
		}
		return 0;
	}
}
