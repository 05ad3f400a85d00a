using UnityEngine;

/// <summary>
/// Volume that handles cars falling in: it either respawns or eliminates them, or blows them up.
/// </summary>
public class FallTrigger : MonoBehaviour {

    public enum TriggerType { Losing, Explode }

    [TooltipAttribute("(Losing) will only disable the car, and call lose if it was the player. (Explode) will call Explode() function on that car.")]
    [SerializeField] private TriggerType type;

    private float damage;

    void Start() {
	    damage = SceneManager.instance.DamageData.Other.FallDamage.Value;
    }

    void Update() {}

    void OnTriggerEnter(Collider other) {
        // Ignores trigger colliders so only a car's solid body sets this off.
        if (other.isTrigger)
			return;
	
        var trigger = other.GetComponentInParent<CarInfo>();
        if (trigger != null) {
            switch (type) {
                case TriggerType.Explode:
                    TriggerExplode(trigger);
                    break;
                case TriggerType.Losing:
                    TriggerLose(trigger);
                    break;
            }
        }
    }

    void TriggerLose(CarInfo whichCar) {
        SceneManager.instance.OnCarFall(whichCar);
        
        // currentCar got eliminated
        if (whichCar.Health <= damage) {
            whichCar.EliminateFromRace();
        }
        else {
            // only respawn if the car is still in the game
            SceneManager.instance.PlayersSpawner.RespawnCar(whichCar, true, false);            
        }
    }

    void TriggerExplode(CarInfo whichCar) {
        // Only cars that the fall damage would finish are damaged and exploded. Healthier cars are
        // respawned, as in a Losing volume.
        if (whichCar.Health <= damage) {
            whichCar.ApplyDamage(whichCar.gameObject, damage);
            whichCar.ExplodeInstantly();
        }	
        else {
            SceneManager.instance.PlayersSpawner.RespawnCar(whichCar, true, false);
        }
    }
}
