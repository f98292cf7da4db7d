/*
 * Holds the per-vehicle data list and builds or refreshes the vehicle selection table from it. The
 * Get methods read fields of one vehicle by its index in VehicleIcons. GenerateIcons walks that
 * list, reusing table children by position or cloning the icon template. For each vehicle it asks
 * the vehicle and credit managers whether it is owned, equipped and affordable, then sets the
 * price, funds, slot and star displays. Awake publishes the instance, so calls through Instance
 * depend on it having run.
 */
using UnityEngine;
using System.Collections.Generic;
public class VehicleTableManager : MonoBehaviour {
		public static VehicleTableManager Instance;
		public UITable SelfTable;		          
		public UIAtlas MainAtlas; 
        public UIDraggableCamera ViewportCam; // main camera that moves around
		public UIFont LabelFont; // font of all labels 
		public List<VehIconInfo> VehicleIcons = new List<VehIconInfo>();
		public GameObject IconTemplate;	// prefab icon
		void Awake() {
				Instance = this;
		}
		
		/// <summary>
		/// Each getter treats UID as an index into VehicleIcons, so it must be between 0 and
		/// Count-1 or the lookup throws.
		/// </summary>
		public string GetVehicleSpriteName(int UID) {
				return VehicleIcons[UID].SpriteName;
		}
		public int GetVehiclePrice(int UID) {
				return VehicleIcons[UID].Price;
		}
        public string GetVehicleLabel(int UID) {
                return VehicleIcons[UID].Label;
        }
		public int GetVehicleAcceleration(int UID) {
				return VehicleIcons[UID].AccelStat;	
		}
		public int GetVehicleMaxSpeed(int UID) {
				return VehicleIcons[UID].MaxSpStat;
		}
		public int GetVehicleHandling(int UID) {
				return VehicleIcons[UID].HandlStat;	
		}
		public int GetVehicleStrength(int UID) {
				return VehicleIcons[UID].StrenStat;	
		}
		public float GetVehicleStarRating(int UID) {
			return VehicleIcons [UID].StarRating;	
		}	
		public void GenerateIcons() {
            //Render equiped vehicle info
            LeftDockManager.Instance.UpdateDockButton();  

            // The loop index doubles as the vehicle UID given to the managers, so list order
            // decides which vehicle each icon stands for.
            for (int i = 0; i < VehicleIcons.Count; ++i) {   
                var hasVehicle = VehicleManager.Instance.CheckPlayerOwnsVehicle(i);
                var hasEquiped = VehicleManager.Instance.CheckPlayerHasEquiped(i);
				var hasFunding = CreditsManager.Instance.CheckHasEnoughCredits(VehicleTableManager.Instance.GetVehiclePrice(i));
				var isRental = false;
				var isArmored = false;
				var starCount = Instance.GetVehicleStarRating(i);
			
				GameObject newRow;
				// Children are matched to vehicles by position, so calling this again updates the
				// existing icons instead of adding duplicates.
				if(SelfTable.transform.childCount > i)	// If the icon exists already, just set properties
				{
					newRow = SelfTable.transform.GetChild(i).gameObject;
				}
				else // Otherwise, clone. 
				{
					 // A new icon gets a collider so it can receive input, and is linked to the
					 // viewport camera so dragging it scrolls the view.
					 newRow = NGUITools.AddChild(SelfTable.gameObject, IconTemplate);
                     NGUITools.AddWidgetCollider(newRow);
					 newRow.name = "Vehicle Icon " + i;			  
                     newRow.GetComponent<UIDragCamera>().draggableCamera = ViewportCam;
				}
                            
                var newHandler = newRow.GetComponent<VehicleTableHandler>();
           
                newHandler.SetProperties(VehicleIcons[i].Command);
                newHandler.SetSpriteIcon(VehicleIcons[i].SpriteName);		// Sets the sprite of the object 

				//Price label   
                							
				var price = GetVehiclePrice(i);				
                // Unowned vehicles show a price, or "Free" at zero or below, e.g. 12000 shows as
                // "12,000 cr" with commas; red tones replace the gold ones when the player can't
                // afford it. Owned vehicles hide the price.
                if(!hasVehicle)
                	newHandler.SetPriceLabel(price <= 0 ? "Free" : price.ToString("n0")+ " cr", hasFunding ? new Color(0.85f, 0.85f, 0.57f) : new Color(0.94f, 0.16f, 0.16f), hasFunding ? new Color(0.85f, 0.8f, 0.4f) : new Color(0.52f, 0.085f, 0.085f));
				else
					newHandler.SetPriceLabel(false);
					
                //Set the funds icon
                newHandler.SetInsufficientFundsIcon(!hasVehicle && !hasFunding ? true : false);
									
				//Set the info 
                newHandler.SetSlotIcons(new List<bool>() { hasVehicle, hasEquiped, isRental, isArmored });
						
				//Set Star Ratings
				if(hasVehicle)
					newHandler.SetStarIcons(starCount);
				else
					newHandler.SetStarIcons(false);
                
            }     
			// Lays out the table once every row has its contents set.
			SelfTable.Reposition();
		}
}
