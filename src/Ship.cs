/*
 * A ship on the board. It keeps a target position that move sets and FixedUpdate glides toward,
 * turns attacks and ramming into damage through addDamage, and shows its range rings, name and
 * health. Player calls move, attack and the range methods, while sink and takeOver keep the
 * owner's ownedShips list in step. Destroyed targets are reported to the GameManager found in the
 * scene.
 */
using UnityEngine;

public class Ship : MonoBehaviour {
	
	public int size;
	public string designation;
	public int maxHealth;

	public int health;
	public bool hasCanon;
	public bool hasFixedCanon;
	public bool hasImprovedHull;
	public bool hasRangedCanon;
	public bool hasCutlass = true;
	public bool hasOar;
	public bool hasRam;
	public int ramDamage=10;
	
	public float meleeDistance=3.0f;
	public float canonDistance=6.0f;
	public float rangedCanonDistance=8.0f;
	
	public float explosionYOffset=1.5f;
	
	public bool labelVisible=true;
	
	public GameObject rangedHit;
	public GameObject meleeHit;
	public GameObject improvedHullHit;
	
	public Player owner;
	
	public Transform sail;
	
	/// <summary>
	/// Destination the ship glides toward; the ship counts as moving while it is more than 0.1
	/// away, which ramming checks.
	/// </summary>
	Vector3 setPosition;
	
	ParticleSystem fireParticles;
	
	Projector meleeProjector;
	Projector rangedProjector;
	
	// Use this for initialization
	void Start () 
	{
		sail = transform.Find("Sail");
		setPosition = transform.position;
		
		// Relies on child order: the first particle system is the fire, and the first two
		// projectors are the melee and ranged rings.
		ParticleSystem[] particles=GetComponentsInChildren<ParticleSystem>();
		fireParticles=particles[0];
		
		Projector[] projectors=GetComponentsInChildren<Projector>();
		meleeProjector=projectors[0];
		rangedProjector=projectors[1];
		meleeProjector.material.color=Color.blue;
		rangedProjector.material.color=Color.red;
		
		meleeProjector.enabled=false;
		rangedProjector.enabled=false;
	}
	
	void FixedUpdate () 
	{
		// Each physics step covers 3% of the remaining gap, so the ship slows as it nears the
		// target and stops within 0.1.
		if ( (setPosition-transform.position).magnitude > 0.1f )
		{
			transform.position = Vector3.Lerp(transform.position, setPosition, 0.03f);
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(setPosition-transform.position), .1f);
		}
		
		if (sail.GetComponent<Renderer>().material.color != owner.playerColor)
			sail.GetComponent<Renderer>().material.color = Color.Lerp(sail.GetComponent<Renderer>().material.color, owner.playerColor, 0.04f);
		
		// With maxHealth 40, the fire starts below 10 and stops above 10; at exactly 10 it keeps
		// its current state.
		if (!fireParticles.enableEmission && health<0.25f*maxHealth)
			fireParticles.enableEmission = true;
		
		if (fireParticles.enableEmission && health>0.25f*maxHealth)
			fireParticles.enableEmission = false;
	}
	
	void OnCollisionEnter (Collision col) {
		if (col.gameObject.GetComponent<Ship>()!=null){
			// Ramming only hurts while this ship is still moving and the other ship belongs to
			// another player; as type 1 damage, an improved hull can absorb it.
			if (hasRam && (setPosition-transform.position).magnitude>.1f && col.gameObject.GetComponent<Ship>().owner!=owner) 
			{
				bool destroyed = col.gameObject.GetComponent<Ship>().addDamage(ramDamage,1);
				if (destroyed)
					FindObjectOfType<GameManager>().destroyShip(this,col.gameObject.GetComponent<Ship>());

			}
			// Any contact with another ship cancels the rest of this ship's move.
			setPosition = transform.position;
		}
	}
	
	public void OnGUI()
	{
		if(labelVisible)
		{
		GUI.skin = owner.manager.customGUI;
		Vector3 shipLabelPos = Camera.main.WorldToScreenPoint(transform.position);
		// WorldToScreenPoint counts y from the bottom and GUI counts from the top, hence
		// Screen.height minus y; the name sits 24 pixels above the health line.
		GUI.Label(new Rect(shipLabelPos.x-96,Screen.height-shipLabelPos.y-24,192,32),designation);
		GUI.Label(new Rect(shipLabelPos.x-64,Screen.height-shipLabelPos.y,128,32),health+" von "+maxHealth);
		}
	}
	
	public bool attack(Ship target)
	{
		float distance = (target.transform.position - transform.position).magnitude;
		bool destroyed=false;
		// Melee is tried first and deals 7 as type 0, which an improved hull does not stop. With
		// the default ranges, a target at distance 5 fails melee and is hit by a cannon.
		if (distance<meleeDistance && hasCutlass)
		{
			destroyed=target.addDamage(7,0);
			if (destroyed)
				FindObjectOfType<GameManager>().destroyShip(this,target);
			
			return true;
		}
		else if ((distance<canonDistance && hasCanon) || (distance<rangedCanonDistance && hasRangedCanon))
		{	
			// A fixed cannon gives one 15-point shot and is then used up; otherwise the int form
			// of Range(5,15) gives 5 to 14.
			if (hasFixedCanon)
			{
				destroyed = target.addDamage(15,1);
				hasFixedCanon=false;
			}
			else 
				destroyed = target.addDamage(Random.Range(5,15),1);	
			
			if (destroyed)
				FindObjectOfType<GameManager>().destroyShip(this,target);
			
			// True means the attack took place, whether or not the target sank.
			return true;
		}
		
		return false;
	}
	
	public bool move(Vector3 destination)
	{
		Vector3 moveVec = destination-transform.position;
		moveVec.y=0;
		
		int windDirection = FindObjectOfType<Wind>().direction;
		
		int range=1;
		if (hasOar) range++;
		
		// The move snaps to the larger horizontal axis (x on a tie) with length range, then wind
		// adds or removes 1 along it. For a target 5 ahead on z with wind 0: no oars gives 1-1=0
		// and the move is refused, while oars give 1, or 3 units after scaling.
		if (Mathf.Abs(moveVec.x)<Mathf.Abs(moveVec.z))
		{
			moveVec.x=0;
			moveVec.z=moveVec.z/moveVec.magnitude*range;

			if (windDirection==2)
				moveVec.z=moveVec.z+1;
			else if (windDirection==0)
				moveVec.z=moveVec.z-1;
		}
		else 
		{
			moveVec.z=0;
			moveVec.x=moveVec.x/moveVec.magnitude*range;

			if (windDirection==3)
				moveVec.x=moveVec.x+1;
			else if (windDirection==1)
				moveVec.x=moveVec.x-1;
		}
		
		if (moveVec.magnitude==0)
			return false;
		
		// Each unit of the step becomes 3 world units.
		moveVec=moveVec*3;
		
		setPosition = transform.position + moveVec;
		
		return true;
	}
	
	public bool addDamage(int damage,int type)
	{
		// Type 0 always costs health, and type 1 is absorbed once by an improved hull; any other
		// type changes health only through the clamp below.
		if (type==0)
		{
			health=health-damage;

			Instantiate(meleeHit,transform.position+new Vector3(0,explosionYOffset,0),Quaternion.identity);
		}
		else if (type==1)
		{
			if (hasImprovedHull)
			{
				hasImprovedHull=false;
				Instantiate(improvedHullHit,transform.position+new Vector3(0,explosionYOffset,0),Quaternion.identity);
			}
			else
			{
				health=health-damage;
				Instantiate(rangedHit,transform.position+new Vector3(0,explosionYOffset,0),Quaternion.identity);
			}
		}
		
		// Health 5 taking 12 gives -7, which is clamped to 0, so true is returned.
		health=Mathf.Clamp(health,0,maxHealth);

		if (health<1)
			return true;
		
		return false;
	}
	
	public void showDamageRange()
	{
		if (hasCutlass)
		{
			meleeProjector.orthographicSize = meleeDistance;
			meleeProjector.enabled=true;
		}
		if (hasCanon || hasRangedCanon)
		{
			rangedProjector.enabled=true;
			if (hasRangedCanon)
				rangedProjector.orthographicSize = rangedCanonDistance;
			else
				rangedProjector.orthographicSize = canonDistance;
		}
	}
	
	public void hideDamageRange()
	{
		meleeProjector.enabled=false;
		rangedProjector.enabled=false;
	}
	
	public void takeOver(Player newOwner)
	{
		// Integer division: a maxHealth of 45 gives 22.
		health = maxHealth/2;
		hasCanon=false;
		hasRangedCanon=false;
		hasOar=false;
		hasRam=false;
		hasImprovedHull=false;
		hasFixedCanon=false;
		hasCutlass=true;
		
		// The old owner's list must be updated before owner is replaced.
		owner.ownedShips.Remove(this);
		newOwner.ownedShips.Add(this);
		owner=newOwner;
	}
	
	public void sink()
	{
		owner.ownedShips.Remove(this);
		// Disabling the component stops its FixedUpdate and OnGUI. Freeing the rigidbody and
		// turning on gravity lets the hull drop until the object is destroyed 1.5 seconds later.
		this.enabled=false;
		transform.GetComponent<Collider>().enabled = false;
		Destroy(this.gameObject,1.5f);
		transform.GetComponent<Rigidbody>().useGravity=true;
		transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
		
		Instantiate(rangedHit,transform.position+new Vector3(0,explosionYOffset,0),Quaternion.identity);
	}
}
