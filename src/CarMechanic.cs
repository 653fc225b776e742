/*
 * Runs a roadside-breakdown service for the player's car. On each tick, and only once ModActive is
 * read as true, it does three things: it re-reads the player's vehicle, it updates the phone, and
 * it stalls the car if AutoMod is on and Invehicletime has passed. Answering the phone contact
 * spawns a mechanic who drives to the car and sets callmadetomechanic. On later ticks,
 * mechanicstatus waits for the mechanic's vehicle to stop, then repairs the car or calls a tow
 * truck, sets the next breakdown time and bills the player. Releasing the configured key moves the
 * next breakdown further out. Every sequence blocks inside its handler through Script.Wait.
 */
using System;
using System.Drawing;
using GTA;
using GTA.Native;
using GTA.Math;
using System.Collections.Generic;
using System.Windows.Forms;
using iFruitAddon;

 
namespace CarMechanic
{
	/// <summary>
	/// All job state lives in the fields below. The flags are the only link between the phone
	/// handler, which starts a job, and mechanicstatus, which finishes it on a later tick.
	/// </summary>
	public class CarMechanic : Script
    {     
        /// <summary>
        /// Replaced in onTick whenever the player's character changes, so later calls act on the
        /// current character.
        /// </summary>
        private Ped PlayerPed;

        private string Scriptname = "Car Mechanic";		
        private string ScriptVersion = " 1.1 ";
        private string ScriptAuthor = " taltalix aka BELMEDOR ";

        /// <summary>
        /// These handles are created for each job in Contact_Answered and mechanicstatus, and the
        /// entities are deleted at the end of the job; the fields themselves are not cleared.
        /// </summary>
        private Ped Mechanic;
        private Ped Towtruckdriver;
        private Ped ExpertMechanic;

        /// <summary>
        /// The mechanic's own vehicle. mechanicstatus treats a speed of 0.1 or less on it as the
        /// mechanic having arrived.
        /// </summary>
        private Vehicle vehicle;
        /// <summary>
        /// Holds the vehicle the player is in, re-read on every active tick. Contact_Answered
        /// starts a job only when this is non-null.
        /// </summary>
        private Vehicle Playervehicle;
        private Vehicle towtruck;

        private CustomiFruit ifruit;

        private bool CarMechanicService =false;

        private bool Playerisonfoot = true;
        private bool callcarmechanic  = false;
        /// <summary>
        /// Set by Contact_Answered once the mechanic is on the road. mechanicstatus clears it when
        /// it chooses between repair and tow, and runs its sequence on every tick while it is true.
        /// </summary>
        private bool callmadetomechanic = false;
        /// <summary>
        /// Selects the tow sequence in mechanicstatus; it is set only when the health test fails.
        /// </summary>
        private bool callmadetoTowtruckdriver = false;

        private bool Mechanicblipshow = false;
        private bool Towtruckdriverblipshow = false;
        private bool expertMechanicblipshow = false;

        /// <summary>
        /// Game time in milliseconds after which the auto breakdown fires. The initializer runs
        /// when the script object is created, so the first breakdown can come 90000 ms (90 seconds)
        /// after load. mechanicstatus and onKeyUp set later values.
        /// </summary>
        private int Invehicletime = Game.GameTime + 90000;
        private int Invehicletime2 = Game.GameTime + 20000;

        private bool modactive = false;
        private bool autocarstaller = false;
        /// <summary>
        /// Set true just before the tow-away block and false at its end, so it only marks that
        /// block as running.
        /// </summary>
        private bool towtruckserviceenabled = false;
        /// <summary>
        /// Set after a paid tow so that the scrap payout follows the bill; cleared once the payout
        /// is made.
        /// </summary>
        private bool chargestopaytocustomer = false;
        /// <summary>
        /// Selects the billing amount: true after a completed tow, false after an on-the-spot
        /// repair.
        /// </summary>
        private bool towtruckcharges = false;

        /// <summary>
        /// Read from the ini, with F as the default; onKeyUp compares released keys against it.
        /// </summary>
        private Keys Vehicleexitkey;
        /// <summary>
        /// The flat fee for an on-the-spot repair, and the base that the tow bill is multiplied
        /// from.
        /// </summary>
        private int Servicecost;

       
        /// <summary>
        /// Subscribes the handlers, then loads settings and builds the phone before any tick can
        /// run, since onTick calls ifruit.Update without a null check. The final mechanicstatus
        /// call does nothing at load, because callmadetomechanic starts false.
        /// </summary>
        public CarMechanic()
        {
            Tick += onTick;
            KeyUp += onKeyUp;
            PlayerPed = Game.Player.Character;
            UI.Notify(Scriptname + ScriptVersion + "by " + ScriptAuthor);
            LoadSettings();
            ifruitsettings();
            RefreshPlayervehicle();
            mechanicstatus();

        }
        /// <summary>
        /// Reads scripts\CarMechanic.ini relative to the working directory. If loading or parsing
        /// throws, the message is shown and any field not yet assigned keeps its initializer; if
        /// ModActive was not read, the mod stays idle.
        /// </summary>
        void LoadSettings()
        {
            try
            {
                 ScriptSettings config = ScriptSettings.Load(@".\scripts\CarMechanic.ini");
                 modactive = config.GetValue<bool>("ModStatus", "ModActive", false);
                 // Read as a short and widened into the int field, so the fee is limited to the
                 // 16-bit range; the default is 200.
                 Servicecost = config.GetValue<short>("ServiceCost", "MechanicFix", 200);
                 autocarstaller = config.GetValue<bool>("AutoCarBreakdown", "AutoMod", false);
                 // Parsed as a Keys enum name from the KEYS section.
                 Vehicleexitkey = config.GetValue<Keys>("KEYS", "NoQuickAutobreakdown", Keys.F);
                
            }
            catch (Exception ex)
            {
                UI.Notify(ex.Message);
            }
         
        }


        /// <summary>
        /// Copies the player's current vehicle into Playervehicle. It runs from the constructor and
        /// again after the breakdown check on each active tick, so that check always uses the
        /// vehicle stored on an earlier tick.
        /// </summary>
        private void RefreshPlayervehicle()
        {
            Playervehicle = PlayerPed.CurrentVehicle;
            Playerisonfoot = false;
            Function.Call((Hash)0x59BF8C3D52C92F66, Playervehicle, true);      
        }


        /// <summary>
        /// Does nothing unless ModActive was read as true. Each tick runs the breakdown check, then
        /// the vehicle refresh, then the phone update and mechanicstatus, whose waits can hold this
        /// tick for minutes.
        /// </summary>
        private void onTick(object sender, EventArgs e)
        {
            if (modactive == true)
            {
                if (PlayerPed != Game.Player.Character)
                {
                    PlayerPed = Game.Player.Character;
                }

                // Keeps firing on each tick while GameTime is past Invehicletime, because only a
                // finished job in mechanicstatus or a key release moves the deadline. For example,
                // Invehicletime 90000 and GameTime 90016 enter here.
                if (Playervehicle != null && autocarstaller == true && Game.GameTime > Invehicletime)
                {

                    Function.Call(Hash.SET_VEHICLE_ENGINE_ON, Playervehicle, false, true, true);
                    Function.Call((Hash)0x260BE8F09E326A20, Playervehicle, 8f, 1, true);
                    UI.ShowSubtitle("Vehicle broke-down, please call mechanic or Take another Car", 9000);


                    // The further calls run only once the car has slowed to 0.2 or less, so a
                    // moving car first loses its engine and coasts.
                    if (Playervehicle.Speed <= 0.2f)
                    {
                        Function.Call(Hash.SET_VEHICLE_ENGINE_ON, Playervehicle, true, true, true);
                        Function.Call((Hash)0x260BE8F09E326A20, Playervehicle, 8f, 1, true);
                        Function.Call((Hash)0x5EF77C9ADD3B11A3, Playervehicle, true);
                        Function.Call((Hash)0xA7ECB73355EB2F20, Playervehicle, true);
                        Function.Call(Hash.SET_VEHICLE_INDICATOR_LIGHTS, Playervehicle, 1, true);
                        Function.Call(Hash.SET_VEHICLE_INDICATOR_LIGHTS, Playervehicle, 0, true);
                    }
                    UI.ShowSubtitle("Vehicle broke-down, please call mechanic or Take another Car", 6000);
                    // Once a job is under way, the subtitle switches to say the mechanic is
                    // coming.
                    if (callmadetomechanic == true)
                    {
                        UI.ShowSubtitle("Mechanic on his way", 6000);
                    }
                }    

                RefreshPlayervehicle();
                ifruit.Update();
                mechanicstatus();

            }
        }

        /// <summary>
        /// Creates the phone with its colors and icons and adds one contact. That contact's
        /// Answered event is what starts a job.
        /// </summary>
        public void ifruitsettings()
        {
            ifruit = new CustomiFruit();
            ifruit.CenterButtonColor = Color.Orange;
            ifruit.LeftButtonColor = Color.LimeGreen;
            ifruit.RightButtonColor = Color.Purple;
            ifruit.CenterButtonIcon = SoftKeyIcon.Fire;
            ifruit.LeftButtonIcon = SoftKeyIcon.Police;
            ifruit.RightButtonIcon = SoftKeyIcon.Website;

            iFruitContact carmechaniccontact = new iFruitContact("Car Mechanic", 31);
            carmechaniccontact.Answered += Contact_Answered;
            carmechaniccontact.DialTimeout = 4000;
            carmechaniccontact.Active = true;
            carmechaniccontact.Icon = new ContactIcon("char_sasquatch");
            ifruit.Contacts.Add(carmechaniccontact);
        }

        /// <summary>
        /// Starts a job by spawning one of seven vehicle models at random, with a mechanic ped, and
        /// sending it toward the player's car; it then freezes and locks that car. Its waits block
        /// for 15 seconds in all, and it sets callmadetomechanic so that mechanicstatus takes over.
        /// With no stored vehicle, it only shows a subtitle.
        /// </summary>
        public void Contact_Answered(iFruitContact contact)
        {
         if (Playervehicle != null)
                {
                    // Locked here; both outcomes in mechanicstatus set the lock back to 0 at the
                    // end.
                    Function.Call(Hash.SET_VEHICLE_DOORS_LOCKED, Playervehicle, 4);

                    // The spawn point is the street position nearest a random point 150 units
                    // around the player.
                    Vector3 Spawnpos = World.GetNextPositionOnStreet(PlayerPed.Position.Around(150f));
                    List<string> vehicletypes = new List<string>
                    {
                       "Bati",
                       "Bati2",  
                       "Nemesis",
                       "Hakuchou",
                       "Bagger",
                       "Blazer",
                       "Faggio2",
                    };

                 
                    // The upper bound of Random.Next is exclusive, so Next(0, Count) can pick any
                    // of the seven names.
                    var randomizer = new Random();
                    vehicle = World.CreateVehicle(vehicletypes[randomizer.Next(0, vehicletypes.Count)], Spawnpos);
                    Function.Call(Hash.SET_VEHICLE_ON_GROUND_PROPERLY, vehicle);
                    vehicle.PlaceOnNextStreet();

                    // Spawned 5 units from the vehicle. The calls that follow block non-temporary
                    // events, fleeing and being dragged or knocked off.
                    Mechanic = World.CreatePed("S_M_Y_AIRWORKER", vehicle.Position.Around(5f));                   
                    Function.Call(Hash.SET_BLOCKING_OF_NON_TEMPORARY_EVENTS, Mechanic,true);
                    Function.Call(Hash.SET_PED_CAN_BE_DRAGGED_OUT, Mechanic, false);
                    Function.Call(Hash.SET_PED_FLEE_ATTRIBUTES, Mechanic, 0, false);
                    Function.Call(Hash.SET_PED_CAN_BE_KNOCKED_OFF_VEHICLE, Mechanic, 0);
                    Mechanic.CanBeKnockedOffBike = false;
                  
                  
                    // A yellow map marker; mechanicstatus removes it through Mechanic.CurrentBlip
                    // before deleting the ped.
                    Blip Mechanicblip = Mechanic.AddBlip();
                    Mechanicblip.Color = BlipColor.Yellow;
                    Mechanicblip.Name = "Mechanic";
                    Mechanicblipshow = true;


                    // The target is about 9 units ahead of the player's car: 4 units forward in
                    // local space, plus 5 along the forward vector. For example, a car at the
                    // origin facing +Y gives (0, 9, 0).
                    Vector3 MecLocation = Playervehicle.GetOffsetInWorldCoords(new Vector3(0, 4, 0)) + Playervehicle.ForwardVector * 5.0f;
                    const int drivingstyle = 1074528293;
                    const float speed = 20.0f;

                    // The drive stops within 4 units of the target, at speed 20.
                    Mechanic.Task.DriveTo(vehicle, MecLocation, 4.0f, speed, drivingstyle);
                    Script.Wait(5000);
                    
                    // The notice shows the straight-line distance after 5 seconds, divided by 3,
                    // as meters. For example, 90 units left shows 30.
                    float actualmeters = World.GetDistance(Mechanic.Position, MecLocation)/3;

                    // From here on, mechanicstatus runs on each tick and waits for the mechanic's
                    // vehicle to stop.
                    callmadetomechanic = true;
                    UI.Notify("Mechanic is "+ actualmeters + " meters away");

                    Function.Call(Hash.SET_VEHICLE_ENGINE_ON, Playervehicle, true, true, true);
                    Function.Call((Hash)0x260BE8F09E326A20, Playervehicle, 8f, 1, true);
                    Function.Call(Hash.SET_VEHICLE_INDICATOR_LIGHTS, Playervehicle, 1, true);
                    Function.Call(Hash.SET_VEHICLE_INDICATOR_LIGHTS, Playervehicle, 0, true);
                    Function.Call((Hash)0x5EF77C9ADD3B11A3, Playervehicle, 1);
                    Function.Call((Hash)0xA7ECB73355EB2F20, Playervehicle, 1);
                    // Frozen so the car cannot move while the mechanic approaches; both outcomes
                    // in mechanicstatus unfreeze it.
                    Function.Call(Hash.FREEZE_ENTITY_POSITION, Playervehicle, true);
                                  
                    Mechanic.IsInvincible = true;

                    Script.Wait(10000);
                                     

                }
            else
                {
                UI.ShowSubtitle("No Car found to service, please remain seated in the car.");
                }
        }




        /// <summary>
        /// Finishes a job in one blocking pass once the mechanic's vehicle has stopped: inspection,
        /// a health test that picks repair or tow, then a new breakdown time and billing. It is
        /// called from the constructor and on each active tick, and does nothing while
        /// callmadetomechanic is false.
        /// </summary>
        private void mechanicstatus() //which can track the status of the mechanic progress.
        {
           

                if (callmadetomechanic == true)
                {

                    // A speed of 0.1 or less counts as arrival. While the mechanic is still
                    // driving, the else branch only waits 5 seconds.
                    if (vehicle.Speed <= 0.1f)
                    {
                        UI.Notify("Please remain seated in your car Sir.");
                        Script.Wait(2000);
                        Function.Call(Hash.SET_VEHICLE_ENGINE_ON, vehicle, false, true, true);

                        // The mechanic leaves his vehicle and runs to a point 1.7 units ahead of
                        // the player's car.
                        Function.Call(Hash.TASK_LEAVE_VEHICLE, Mechanic, vehicle, 0);
                        Mechanic.Task.RunTo((Playervehicle.Position + (Playervehicle.ForwardVector * 1.7f)));
                        Script.Wait(9000);
                        UI.ShowSubtitle("Let me have a look before I could fix it", 4000);
                        UI.Notify("Analyzing the damage", true);

                        Function.Call(Hash.TASK_TURN_PED_TO_FACE_ENTITY, Mechanic, Playervehicle, 5000);
                        Script.Wait(2000);
                        Function.Call(Hash.REQUEST_ANIM_DICT, "missfbi1ig_9");
                        Function.Call(Hash.HAS_ANIM_DICT_LOADED, "missfbi1ig_9");
                        // The inspection plays look_front, look_left and look_front for 4 seconds
                        // each.
                        Function.Call(Hash.TASK_PLAY_ANIM, Mechanic, "missfbi1ig_9", "look_front", 8.0, -8.0, -1, 1, 0, false, false, false);
                        Script.Wait(4000);
                        Function.Call(Hash.STOP_ANIM_TASK, Mechanic, "missfbi1ig_9", "look_front", 2.0f);
                        Function.Call(Hash.TASK_PLAY_ANIM, Mechanic, "missfbi1ig_9", "look_left", 8.0, -8.0, -1, 1, 0, false, false, false);
                        Script.Wait(4000);
                        Function.Call(Hash.STOP_ANIM_TASK, Mechanic, "missfbi1ig_9", "look_left", 2.0f);
                        Function.Call(Hash.TASK_PLAY_ANIM, Mechanic, "missfbi1ig_9", "look_front", 8.0, -8.0, -1, 1, 0, false, false, false);
                        Script.Wait(4000);
                        Function.Call(Hash.STOP_ANIM_TASK, Mechanic, "missfbi1ig_9", "look_front", 2.0f);
                        Script.Wait(3000);

                        // Health is read after about 28 seconds of waits in this branch, so damage
                        // taken during the inspection counts.
                        int vehiclehealth = Playervehicle.Health;
                        UI.Notify("Analysis Complete", false);

                        // Only health from 400 to 1000 is repaired on the spot. Below 400, and also
                        // above 1000, the tow branch is taken.
                        if ((vehiclehealth <= 1000) && (!(vehiclehealth < 400)))
                        {

                            UI.ShowSubtitle("I think, I can fix that", 4000);
                            Script.Wait(4000);
                            Function.Call(Hash.TASK_TURN_PED_TO_FACE_ENTITY, Mechanic, Playervehicle, 5000);
                            Script.Wait(2000);
                            Mechanic.Task.ClearAllImmediately();

                            UI.ShowSubtitle("POP THE HOOD!!!", 4000);
                            Script.Wait(2000);
                            // Door index 4 is the hood, the same door that the
                            // CloseDoor(VehicleDoor.Hood) call below shuts.
                            Function.Call(Hash.SET_VEHICLE_DOOR_OPEN, Playervehicle, 4, true, false);
                            Script.Wait(3000);

                            Function.Call(Hash.REQUEST_ANIM_DICT, "missfbi4prepp1");
                            Function.Call(Hash.HAS_ANIM_DICT_LOADED, "missfbi4prepp1");
                            Function.Call(Hash.TASK_PLAY_ANIM, Mechanic, "missfbi4prepp1", "_bag_pickup_garbage_man", 8.0, -8.0, -1, 1, 0, false, false, false);
                            // Cleared here. With callmadetoTowtruckdriver set false below, the tow
                            // block is skipped and the else branch sends the mechanic away.
                            callmadetomechanic = false;
                            Script.Wait(7000);
                            // The car is restored and its engine switched off, but it stays frozen
                            // and locked until the else branch after the tow check.
                            Function.Call(Hash.SET_VEHICLE_FIXED, Playervehicle);
                            Function.Call((Hash)0x983765856F2564F9, Playervehicle, true);
                            Function.Call(Hash.SET_VEHICLE_INDICATOR_LIGHTS, Playervehicle, 1, false);
                            Function.Call(Hash.SET_VEHICLE_INDICATOR_LIGHTS, Playervehicle, 0, false);
                            Function.Call(Hash.SET_VEHICLE_ENGINE_ON, Playervehicle, false, true, true);
                            Function.Call(Hash.STOP_ANIM_TASK, Mechanic, "missfbi4prepp1", "_bag_pickup_garbage_man", 2.0f);
                            Playervehicle.CloseDoor(VehicleDoor.Hood, false);
                            Mechanic.Task.RunTo((Playervehicle.Position + (Playervehicle.ForwardVector * 0.5f)));
                            Script.Wait(3000);
                            Function.Call(Hash.TASK_TURN_PED_TO_FACE_ENTITY, Mechanic, Playervehicle, 5000);
                            Script.Wait(3000);
                            Function.Call(Hash.REQUEST_ANIM_DICT, "veh@busted_std");
                            Function.Call(Hash.HAS_ANIM_DICT_LOADED, "veh@busted_std");
                            Function.Call(Hash.TASK_PLAY_ANIM, Mechanic, "veh@busted_std", "issue_ticket_cop", 8.0, -8.0, -1, 1, 0, false, false, false);
                            UI.ShowSubtitle("Here is your bill...!!!", 8000);
                            Script.Wait(5000);
                            Function.Call(Hash.STOP_ANIM_TASK, Mechanic, "veh@busted_std", "issue_ticket_cop", 2.0f);
                            UI.ShowSubtitle("Looks like I am all done here!!! Adios");
                            UI.Notify("Please wait for few seconds and vehicle will auto-start.");
                            // Both flags are false, which routes this job to the non-tow cleanup
                            // and to billing at Servicecost.
                            callmadetoTowtruckdriver = false;
                            towtruckcharges = false;

                        }
                        else
                        {
                            UI.ShowSubtitle("Damn! The vehicle doesn't look in good condition", 5000);
                            Script.Wait(5000);
                            UI.ShowSubtitle("This is way too messed up, I will have to call the TOW Truck", 5000);
                            Script.Wait(5000);

                            Mechanic.Task.UseMobilePhone(10000);
                            Mechanic.Task.GoTo(Playervehicle.Position + (Playervehicle.ForwardVector * 6.0f));
                            Script.Wait(5000);
                            UI.ShowSubtitle("Hey Sam, We got a situation. Get your tow truck here.", 4000);
                            Script.Wait(3000);

                            UI.Notify("Tow truck service enabled");
                            // Swapping the flags hands control to the tow block just below, within
                            // this same call.
                            callmadetomechanic = false;
                            callmadetoTowtruckdriver = true;

                        }

                        // Runs only on the path where the health test failed.
                        if (callmadetoTowtruckdriver == true)
                        {
                            // The tow truck spawns closer than the mechanic did, at a street point
                            // about 80 units from the player.
                            Vector3 Spawnpos = World.GetNextPositionOnStreet(PlayerPed.Position.Around(80f));

                            List<string> towtruckvehicles = new List<string>
                            {
                                        "TowTruck",
                                        "TowTruck2"
                                    };

                            var randomizertowtruck = new Random();
                            towtruck = World.CreateVehicle(towtruckvehicles[randomizertowtruck.Next(0, towtruckvehicles.Count)], Spawnpos);
                            Function.Call(Hash.SET_VEHICLE_ON_GROUND_PROPERLY, towtruck);
                            towtruck.PlaceOnNextStreet();

                            // The driver is a random ped spawned 5 units from the truck.
                            Towtruckdriver = World.CreateRandomPed(towtruck.Position.Around(5f));
                            Function.Call(Hash.SET_BLOCKING_OF_NON_TEMPORARY_EVENTS, Towtruckdriver, true);
                            Function.Call(Hash.SET_PED_CAN_BE_DRAGGED_OUT, Towtruckdriver, false);
                            Function.Call(Hash.SET_PED_FLEE_ATTRIBUTES, Towtruckdriver, 0, false);
                            Function.Call(Hash.SET_PED_CAN_BE_KNOCKED_OFF_VEHICLE, Towtruckdriver, 1);
                            Towtruckdriver.CanBeKnockedOffBike = false;
                         


                            Blip Towtruckblip = Towtruckdriver.AddBlip();
                            Towtruckblip.Color = BlipColor.Green;
                            Towtruckblip.Name = "TowTruck";
                            Towtruckdriverblipshow = true;


                            // The target lies behind and to the right: 4 units back in local
                            // space, plus 5 along the right vector. For example, a car at the
                            // origin facing +Y with right pointing to +X gives (5, -4, 0).
                            Vector3 TowLocation = Playervehicle.GetOffsetInWorldCoords(new Vector3(0, -4, 0)) + Playervehicle.RightVector * 5.0f;
                            const int drivingstyle = 1074528293;
                            const float speed = 10.0f;

                            Towtruckdriver.Task.DriveTo(towtruck, TowLocation, 2.0f, speed, drivingstyle);
                            Script.Wait(5000);

                            // Uses the same divide-by-3 figure as the mechanic's notice.
                            float actualmeters = World.GetDistance(Towtruckdriver.Position, TowLocation) / 3;

                            Towtruckdriver.IsInvincible = true;
                            UI.Notify("TowTruck is "+ actualmeters + " meters away");

                            Function.Call(Hash.SET_VEHICLE_ENGINE_ON, Playervehicle, true, true, true);
                            Function.Call((Hash)0x260BE8F09E326A20, Playervehicle, 8f, 1, true);
                            Function.Call(Hash.SET_VEHICLE_INDICATOR_LIGHTS, Playervehicle, 1, true);
                            Function.Call(Hash.SET_VEHICLE_INDICATOR_LIGHTS, Playervehicle, 0, true);
                            Function.Call((Hash)0x5EF77C9ADD3B11A3, Playervehicle, 1);
                            Function.Call((Hash)0xA7ECB73355EB2F20, Playervehicle, 1);
                            Function.Call(Hash.FREEZE_ENTITY_POSITION, Playervehicle, true);
                            Mechanic.Task.RunTo((Playervehicle.Position + (Playervehicle.ForwardVector * 0.5f)));
                            Script.Wait(3000);
                            Function.Call(Hash.TASK_TURN_PED_TO_FACE_ENTITY, Mechanic, Playervehicle, 5000);
                            Script.Wait(4000);
                            UI.ShowSubtitle("Please remain seated in the car sir, the tow truck is on it's way", 4000);
                            Mechanic.Task.ClearAllImmediately();

                            Script.Wait(5000);

                            // The mechanic's tasks are cleared and he drives off in his own
                            // vehicle; after 10 seconds his blip, ped and vehicle are deleted.
                            Mechanic.Task.RunTo(vehicle.Position);
                            Function.Call(Hash.SET_VEHICLE_ENGINE_ON, vehicle, true, true, true);
                            Mechanic.Task.ClearAllImmediately();
                            Mechanic.Task.CruiseWithVehicle(vehicle, 25.0f, drivingstyle);
                            Mechanic.MarkAsNoLongerNeeded();
                            vehicle.MarkAsNoLongerNeeded();

                            Script.Wait(10000);
                            Mechanic.CurrentBlip.Remove();
                            Mechanic.Delete();
                            vehicle.Delete();

                            callmadetoTowtruckdriver = false;
                            // Set and then tested at once, so the tow-away block below always runs
                            // on this path.
                            towtruckserviceenabled = true;

                            if (towtruckserviceenabled == true)
                            {
                                // Four notices, 5 seconds apart, give the truck 20 seconds before
                                // the car is prepared.
                                UI.Notify("Fetching the damage details");
                                Script.Wait(5000);
                                UI.Notify("Preparing list");
                                Script.Wait(5000);
                                UI.Notify("Informing Expert at Garage");
                                Script.Wait(5000);
                                UI.Notify("Towtruck is on the scene.");
                                Script.Wait(5000);

                                Function.Call(Hash.SET_VEHICLE_ENGINE_ON, Playervehicle, true, true, true);
                                Function.Call(Hash.SET_VEHICLE_INDICATOR_LIGHTS, Playervehicle, 1, true);
                                Function.Call(Hash.SET_VEHICLE_INDICATOR_LIGHTS, Playervehicle, 0, true);
                                Function.Call((Hash)0x5EF77C9ADD3B11A3, Playervehicle, 1);
                                Function.Call((Hash)0xA7ECB73355EB2F20, Playervehicle, 1);
                                // The car is unfrozen and unlocked so that the player can be made
                                // to leave and the truck can take it.
                                Function.Call(Hash.FREEZE_ENTITY_POSITION, Playervehicle, false);
                                Function.Call(Hash.SET_VEHICLE_DOORS_LOCKED, Playervehicle, 0);

                                // Keeps a handle to the towed car for the cleanup at the end of
                                // this block.
                                Vehicle playeruservehicle = Playervehicle;
                                Function.Call((Hash)0xBCDF8BAF56C87B6A, Playervehicle);

                                PlayerPed.Task.LeaveVehicle(Playervehicle, true);
                                Script.Wait(8000);
                                UI.Notify("Towing the vehicle");
                                Script.Wait(8000);
                                Function.Call((Hash)0xFE54B92A344583CA, towtruck, 1.0);
                              
                                Script.Wait(5000);
                                // The car is attached after the player has been told to leave and
                                // about 21 seconds of waits have passed.
                                Function.Call(Hash.ATTACH_VEHICLE_TO_TOW_TRUCK, towtruck, Playervehicle, false, 0, 0, 0);
                                Script.Wait(5000);
                               Towtruckdriver.Task.CruiseWithVehicle(towtruck, 15.0f, drivingstyle);
                                // The truck cruises with the car for 30 seconds. The car, truck
                                // and driver are then released and deleted 5 seconds later, along
                                // with the blip.
                                Script.Wait(30000);
                                Function.Call((Hash)0xB6997A7EB3F5C8C0);
                                playeruservehicle.MarkAsNoLongerNeeded();
                                towtruck.MarkAsNoLongerNeeded();
                                Towtruckdriver.MarkAsNoLongerNeeded();
                                Script.Wait(5000);
                                playeruservehicle.Delete();
                                Towtruckblip.Remove();
                                towtruck.Delete();
                                Towtruckdriver.Delete();
                                towtruckserviceenabled = false;
                                // Marks that this job ends with the tow bill below.
                                towtruckcharges = true;
                            }

                        }

                        else
                        {
                            // This is the repair-path cleanup. The mechanic leaves, and his
                            // entities are deleted after 10 seconds. The player's car then has its
                            // engine turned on, is unlocked and is unfrozen.
                            towtruckserviceenabled = false;
                            Script.Wait(5000);
                            Mechanic.Task.RunTo(vehicle.Position);
                            Function.Call(Hash.SET_VEHICLE_ENGINE_ON, vehicle, true, true, true);
                            Mechanic.Task.ClearAllImmediately();
                            Mechanic.Task.CruiseWithVehicle(vehicle, 25.0f, 786603);
                            Mechanic.MarkAsNoLongerNeeded();
                            vehicle.MarkAsNoLongerNeeded();

                            Script.Wait(10000);
                            Mechanic.CurrentBlip.Remove();
                            Mechanic.Delete();
                            vehicle.Delete();


                            Function.Call(Hash.SET_VEHICLE_ENGINE_ON, Playervehicle, true, true, true);
                            Function.Call((Hash)0x260BE8F09E326A20, Playervehicle, 5f, 0, true);
                            Function.Call(Hash.SET_VEHICLE_DOORS_LOCKED, Playervehicle, 0);
                            Function.Call(Hash.FREEZE_ENTITY_POSITION, Playervehicle, false);

                            towtruckcharges = false;

                        }

                        // Both outcomes reach this point. One delay in milliseconds is drawn at
                        // random and becomes the next breakdown time. For example, GameTime 600000
                        // with a draw of 485451 puts the next breakdown at 1085451.
                        int[] breakdowndelays = { 485451, 278151, 243446, 227297, 368224, 589134, 236365, 233716, 214175, 348073, 533194, 238656, 450959, 401305, 214305, 444789, 315343, 377045, 202816, 391485, 219378, 324465, 292586, 595975, 397941, 469371, 345043, 508145, 271769, 421739, 348089, 527751, 522825, 408883, 283863, 499104, 522787, 430944, 566048, 400248, 541193, 489122, 264073, 409705, 503048, 283546, 182225, 324276, 588501, 585824 };
                        var randomizerdelay = new Random();
                        var breakdowndelay = breakdowndelays[randomizerdelay.Next(0, breakdowndelays.Length)];

                        Invehicletime = Game.GameTime + breakdowndelay;

                        // A tow's factor from 1 to 10 is drawn first, each equally likely. For
                        // example, with the default cost of 200, a factor of 4 bills 800.
                        List<int> multiplierplayercharges = new List<int> { 2, 3, 4, 5, 6, 7, 1, 8, 9, 10 };
                        var randomizercharges = new Random();
                        int multifactor = multiplierplayercharges[randomizercharges.Next(0, multiplierplayercharges.Count)];
                        // Computed for every job but charged only when towtruckcharges is true.
                        // For example, a factor of 7 with a Servicecost of 200 gives 1400.
                        int playervehiclecharges = Servicecost * multifactor;

                        // The bill is tested, the tow charge or else Servicecost, and the test is
                        // strict. A balance equal to the bill counts as unable to pay.
                        if (Game.Player.Money > (towtruckcharges == true ? playervehiclecharges : Servicecost))
                        {

                            if (towtruckcharges == true)
                            {
                                // For example, a balance of 5000 and a bill of 1400 leave 3600.
                                Game.Player.Money = Game.Player.Money - playervehiclecharges;
                                UI.Notify("--------BELMEDOR GARAGE-------- We will try to repair your towed vehicle, in our garage.", true);
                                Script.Wait(5000);
                                UI.Notify("--------BELMEDOR GARAGE-------- Incase, if it's non-repairable, it will be then sent to Junkyard.", true);
                                Script.Wait(5000);
                                UI.Notify("--------BELMEDOR GARAGE-------- Thank you for using, BELMEDOR garage services, your bill is " + playervehiclecharges, true);
                                Script.Wait(5000);
                                // Every paid tow sets this, so each one is followed by the scrap
                                // payout below.
                                chargestopaytocustomer = true;

                            }
                            else
                            
                            {
                                // On the repair path, only the flat fee is taken.
                                Game.Player.Money = Game.Player.Money - Servicecost;
                                UI.Notify("--------BELMEDOR GARAGE-------- Thank you for using, BELMEDOR garage services, your bill is " + Servicecost, true);
                            }
                           
                            Script.Wait(5000);
                            UI.Notify("--------------BANK--------------- Sir, Your service charges have been deducted");
                            Script.Wait(5000);

                            // Reached only after a paid tow, since the repair path never sets this
                            // flag.
                            if (chargestopaytocustomer == true)
                            {
                                // One wait in milliseconds is drawn at random before the payout,
                                // and the tick stays blocked for all of it. For example, a draw of
                                // 64518 holds it for about 65 seconds.
                                List<int> timetakeninjunk = new List<int> { 112273, 64518, 126795, 85684, 104738, 46480, 88911, 151315, 111534, 169137, 132925, 147326, 60379, 69191, 55324, 36614, 120445, 94935, 150454, 157892, 74317, 125578, 141266, 152224, 93564, 166324, 115833, 135045 };
                                var randomizertime = new Random();
                                var timetakeninscrap = timetakeninjunk[randomizertime.Next(0, timetakeninjunk.Count)];

                                Script.Wait(timetakeninscrap);
                                // One amount from this list is drawn at random and added to the
                                // player's money.
                                List<int> inBELMEDORJunkCo = new List<int> { 10, 1, 1000, 1700, 1587, 741, 214, 142, 569, 1245, 421, 143, 535, 600, 457, 422, 144, 1152, 1143, 411, 4153, 6378, 4254, 5381, 4542, 145, 1125, 2342 };
                                var randomizer = new Random();

                                UI.Notify("--------BELMEDOR GARAGE-------- The car was way beyond repair");
                                Script.Wait(5000);
                                UI.Notify("--------BELMEDOR GARAGE-------- Here is the payment of your SCRAPED car");
                                Game.Player.Money = Game.Player.Money + inBELMEDORJunkCo[randomizer.Next(0, inBELMEDORJunkCo.Count)];
                                Script.Wait(5000);
                                UI.Notify("--------------BANK--------------- Sir, Money Recived from BELMEDOR Automobile Services Pvt. Ltd.");
                                chargestopaytocustomer = false;

                            }

                            Script.Wait(5000);

                        }

                        else
                        {
                            // Reached when the player's money is at or below the bill; no money is
                            // taken, and the wanted level is set to 2.
                            UI.Notify("--------BELMEDOR GARAGE-------- Since, you couldn't pay for our services, here is a little gift for you.", true);
                            Game.Player.WantedLevel = 2;

                        }
                    }

                    else
                    {
                        // While the mechanic is still driving, the tick waits 5 seconds and the
                        // speed is tested again on a later tick.
                        Script.Wait(5000);
                    }
                }

        }

        /// <summary>
        /// Runs on every key release, whether or not ModActive is set and whether or not the player
        /// is in a car. It replaces the breakdown time with a delay from its own table. For
        /// example, a release at GameTime 100000 with a draw of 783816 sets the next breakdown at
        /// 883816.
        /// </summary>
        public void onKeyUp(Object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Vehicleexitkey)
            {
                // Every entry here is larger than every entry in the table mechanicstatus uses,
                // and a release replaces any current time, earlier or later.
                int[] breakdowndelays = { 1742405, 783816, 798992, 755971, 898027, 1138471, 1319492, 1042785, 1444881, 1380244, 1615993, 842778, 926202, 737792, 857951, 1075773, 1216254 };
                var randomizerdelay = new Random();
                var breakdowndelay = breakdowndelays[randomizerdelay.Next(0, breakdowndelays.Length)];
                Invehicletime = Game.GameTime + breakdowndelay;
            }
        }
    }


}
