/*
 * Holds the fixed inspection checklist as six string tables, one per category, each keyed by
 * question number as a string starting at "1". GetQuestion picks a table by category name and
 * returns the text or the sentinel "Key not found.", which callers compare against to detect the
 * end of a category. Alongside it a static list records items the user flagged, built in the same
 * "Category N Items:item" form as the question text prefixes; removing an item also tells the
 * scene's MainHandler to drop its recorded problems. The list is shared by every instance and is
 * cleared when the menu scene starts.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;

public class QuestionsData: Singleton<QuestionsData>
{
	/*given KEY(QuestionNumber) returns Value(QuestionText)
	 * Sets the Key and Value using Dictionary
	*/

	private Dictionary<string,string> myDict;
	// First category of Questions
	private Dictionary<string,string> insideBusQuestions;
	// Second category of Questions
	private Dictionary<string,string> outsideBusQuestions;

	// Third category of Questions
	private Dictionary<string,string> engineCompartmentQuestions;

	// Fourth category of Questions
	private Dictionary<string, string> underneathBusQuestions;

	/// <summary>
	/// Fifth table, filled in the constructor like the others and selected by the name
	/// E_Lub_Maintenance.
	/// </summary>
	private Dictionary<string, string> lubMaintenanceQuestions;

	/// <summary>
	/// Sixth table, selected by the name F_Road_Test.
	/// </summary>
	private Dictionary<string, string> roadTestQuestions;

	/// <summary>
	/// Looked up by scene object name on each removal rather than cached at construction.
	/// </summary>
	private MainHandler mhandler;

	/// <summary>
	/// Static, so every QuestionsData instance adds to and removes from one list; entries can
	/// repeat because saving does not check for an existing match.
	/// </summary>
	public static List<string> individualItemsQD = new List<string>();


	/// <summary>
	/// Builds all six tables in the constructor, so any instance, including one created with new,
	/// is ready for GetQuestion at once; Dictionary.Add throws on a repeated key, so each key
	/// within a table must stay unique.
	/// </summary>
	public QuestionsData ()
	{

		//First category of Questions
		insideBusQuestions = new Dictionary<string, string>();
		// Each value repeats its category name and number ahead of "Items:", and named parts sit
		// inside link tags; that prefix matches the strings saveIndividualItem builds.
		insideBusQuestions.Add("1","A_Inside_Bus 1 Items:Emergency Equipment - <link=>Fire Ext.</link> (<link=>pressure</link>/<link=>tag</link>/<link=>mount</link>), <link=>First Aid Kit</link>, <link=>Body Fluid Cleanup Kit</link> and <link=>Reflectors</link>");
		insideBusQuestions.Add("2","A_Inside_Bus 2 Items:<link=>Registration</link>, <link=>Insurance Card</link> and <link=>CSRS Decal</link>");
	

		insideBusQuestions.Add("3","A_Inside_Bus 3 Items:<link=>Neutral Safety Switch</link>, <link=>Shifter</link> and <link=>Noise Abatement Switch</link> ");
		insideBusQuestions.Add("4","A_Inside_Bus 4 Items:Engine Controls - <link=>Key Switch</link>, <link=>Accelerator</link> and <link=>Engine Shutdown</link>");
		insideBusQuestions.Add("5","A_Inside_Bus 5 Items:<link=>Gauges</link>, <link=>Indicators</link>, <link=>Dash and Switch Panel Lights</link>, <link=>Engine Warning Lights</link> / <link=>Buzzers</link> and <link=>ABS Warning Light</link> ");
		insideBusQuestions.Add("6","A_Inside_Bus 6 Items:Air Brake System - <link=>Gauge(s)</link>, <link=>Build-Up</link>, <link=>Governor</link>, <link=>Park Brake</link>, <link=>Adjustment</link>, <link=>Air Leaks</link>, <link=>Low Air Warning</link>, <link=>PP-1 Pop-Off and Pedal</link> ");
		insideBusQuestions.Add("7","A_Inside_Bus 7 Items:Hydraulic Brakes - <link=>Warning Light</link>, <link=>Gauge</link>, <link=>Pedal Travel and Fade</link>, <link=>Power Assist</link> and <link=>Park Brake</link> ");
		insideBusQuestions.Add("8","A_Inside_Bus 8 Items:Windshield Wipers and Washers - <link=>Operation</link>, <link=>Park</link> and <link=>Blades</link> ");
		insideBusQuestions.Add("9","A_Inside_Bus 9 Items:<link=>Heaters</link>, <link=>Defrosters</link>, <link=>Auxiliary Dash</link> or <link=>Header Fan(s)</link> ");
		insideBusQuestions.Add("10","A_Inside_Bus 10 Items:<link=>Dome</link> and <link=>Step Well Lights</link> ");
		insideBusQuestions.Add("11","A_Inside_Bus 11 Items:Service Door- <link=>Operation</link>, <link=>Control</link> and <link=>Overhead Pad</link> ");
		insideBusQuestions.Add("12","A_Inside_Bus 12 Items:Horns");
		insideBusQuestions.Add("13","A_Inside_Bus 13 Items:Mirror Adjustment and Condition - <link=>Rear vision</link>, <link=>Cross-view</link>, <link=>Side-view</link> and <link=>Interior</link> ");

		insideBusQuestions.Add("14","A_Inside_Bus 14 Items:<link=>Driver's Seat</link> and <link=>Seat Belt</link> ");
		insideBusQuestions.Add("15","A_Inside_Bus 15 Items:Passenger Seats - <link=>Frames</link>, <link=>Mounting</link>, <link=>Pads</link>, <link=>Cuts</link>, <link=>Bottoms</link>, <link=>Modesty Panels</link>, <link=>Stanchions</link>, <link=>Passenger Securement Devices</link> and <link=>Webbing Cutter</link> ");
		insideBusQuestions.Add("16","A_Inside_Bus 16 Items:<link=>Emergency Doors</link>, <link=>Windows</link>, <link=>Hatches</link> and <link=>Passenger Check System Operation</link>, <link=>Buzzers</link>, <link=>Labeling and Overhead Pad</link> ");

		insideBusQuestions.Add("17","A_Inside_Bus 17 Items:<link=>Windshield</link>, <link=>Side</link> and <link=>Rear Windows</link> - <link=>Cracks</link>, <link=>Fogging</link>, <link=>Latches and Visor</link> ");
		insideBusQuestions.Add("18","A_Inside_Bus 18 Items:<link=>Wheelchair Lift</link>, <link=>Door</link> and <link=>Securement System - (if equipped)</link>");
		insideBusQuestions.Add("19","A_Inside_Bus 19 Items:<link=>Two-Way Radio Operation</link>, <link=>PA System</link>, <link=>AM/FM Radio (if equipped)</link> <link=>DVR</link> and <link=>Cameras(operational and with power)</link>  ");
		insideBusQuestions.Add("20","A_Inside_Bus 20 Items:<link=>Interior Wiring</link>, <link=>Cab Hoses</link> and <link=>Fire Wall Seals</link> ");
		// Key "21" is the last inside-bus question, so a caller stepping the number up from 1
		// reaches the sentinel at 22.
		insideBusQuestions.Add("21","A_Inside_Bus 21 Items:General Condition of Bus Interior - <link=>Floor</link>, <link=>Step well</link>, <link=>Grab Rail(s)</link>, <link=>Paneling</link>, <link=>Broom Mounting</link>, <link=>Loose Objects Secured</link>, <link=>Engine Cover</link> and <link=>Drivers Compartment</link>");
		// Second category of Questions
		outsideBusQuestions = new Dictionary<string, string>();
		// Exterior questions, five in all, keyed "1" to "5"; stepping past "5" yields the
		// not-found sentinel that ends this category.
		outsideBusQuestions.Add("1","B_OutSide_Bus 1 Items:<link=>Headlights</link>, <link=>Turn Signals</link>, <link=>Hazard</link>, <link=>Brake</link>, <link=>Tail</link>, <link=>Backup Lights</link>, <link=>Backup Alarm</link>, <link=>Park Lights</link> and <link=>Tag lights</link>. ");
		outsideBusQuestions.Add("2","B_OutSide_Bus 2 Items:<link=>Clearance</link>, <link=>Side Marker</link>, <link=>ID Lights</link>, <link=>Reflectors</link> and <link=>Strobe Light</link> ");
		outsideBusQuestions.Add("3","B_OutSide_Bus 3 Items:Pupil Warning Lights ");
		outsideBusQuestions.Add("4","B_OutSide_Bus 4 Items:<link=>Stop Arm(s)</link> and <link=>Student Crossing Arm</link> - <link=>Wiring</link>, <link=>Air</link> or <link=>Vacuum Leak</link> and <link=>Decal</link>");
		outsideBusQuestions.Add("5","B_OutSide_Bus 5 Items:General Condition of Bus Exterior - <link=>Mirrors</link>, <link=>Bumpers</link>, <link=>Body Damage</link>, <link=>Paint Reflective Marking</link>, <link=>Lettering</link>, <link=>Emergency Door</link>, <link=>Engine Hood</link> and <link=>Cleanliness</link>");


		//Third category of Questions
		engineCompartmentQuestions = new Dictionary<string, string>();
		// The category name in these prefixes is the same literal the GetQuestion switch matches,
		// so a rename must touch both.
		engineCompartmentQuestions.Add("1","C_Engine_Comparment 1 Items:Steering - <link=>Play</link>, <link=>Column</link>, <link=>Steering Gear Box Mounting</link>, <link=>Pitman Arm</link>, <link=>Drag Link</link>, <link=>Steering Arm</link>, <link=>Tie Rod and Ends</link> and <link=>Idler Arm</link>");
		engineCompartmentQuestions.Add("2","C_Engine_Comparment 2 Items:Batteries - <link=>Hold Down</link>, <link=>Terminals</link>, <link=>Cables</link>, <link=>Cleanliness</link>, <link=>Slide Tray</link> and <link=>Load Test</link> ");
		engineCompartmentQuestions.Add("3","C_Engine_Comparment 3 Items:Fluid Levels and Condition - <link=>Brake</link>, <link=>Power Steering</link>, <link=>Oil</link>, <link=>Transmission</link>, <link=>Windshield Washer</link>, <link=>Coolant (Antifreeze )</link> and <link=>DEF</link> ");
		engineCompartmentQuestions.Add("4","C_Engine_Comparment 4 Items:Belts and All Hoses - <link=>Tightness</link>, <link=>Condition</link>; <link=>Routing</link> and <link=>Belt Alignment</link>");
		engineCompartmentQuestions.Add("5","C_Engine_Comparment 5 Items:Accessory Mounting and Condition - <link=>Power Steering Pump</link>, <link=>Air Compressor and Filter</link>, <link=>Water Pump</link>, <link=>Fan</link>, <link=>Alternator</link> and <link=>Air Cleaner (Restriction) (H20)</link>");
		engineCompartmentQuestions.Add("6","C_Engine_Comparment 6 Items:Wiring - <link=>Routing</link> and <link=>Condition</link> ");
		engineCompartmentQuestions.Add("7","C_Engine_Comparment 7 Items:Fuel System and Lines");
		// Last engine-compartment key is "8"; a ninth lookup returns the sentinel.
		engineCompartmentQuestions.Add("8","C_Engine_Comparment 8 Items:Radiator- <link=>Mounting</link>, <link=>Cap</link>, <link=>Reservoir</link> and <link=>Fan Shroud</link>");
	
		// Fourth category of Questions
		underneathBusQuestions = new Dictionary<string, string>();
		// Thirteen questions keyed "1" to "13"; keys compare as exact strings, so "01" or " 1"
		// would not match.
		underneathBusQuestions.Add("1","D_Underneath_Bus 1 Items:Front Suspension - <link=>I-Beam</link>, <link=>U-Bolts</link>, <link=>Springs</link>, <link=>Spring Mounts</link>, <link=>Shackles</link>, <link=>Pins and Bushings</link>, <link=>Shocks</link>, <link=>Kingpins</link>, <link=>Wheel Bearings</link>, <link=>Seals</link>, <link=>A-Frames</link>, <link=>Bushings and Ball Joints</link>");
		underneathBusQuestions.Add("2","D_Underneath_Bus 2 Items:Front Brakes - <link=>Hoses</link>, <link=>Lines</link>, <link=>Chambers</link>, <link=>Slack Adjusters</link>, <link=>Push rods</link>, <link=>Linings</link>, <link=>Drums</link>, <link=>Rotors and Wheel Cylinders</link> or <link=>Calipers</link>. <link=>Check and Adjust MSA-Equipped Brakes</link>. <link=>Do Not Adjust ASA-Equipped Brakes</link>. <link=>Disc Brakes</link>");
		underneathBusQuestions.Add("3","D_Underneath_Bus 3 Items:<link=>Engine Mounts</link>, <link=>Transmission Mounts</link> and <link=>Starter Mounting</link>");
		underneathBusQuestions.Add("4","D_Underneath_Bus 4 Items:Transmission - <link=>Bolts</link>, <link=>Linkage</link>, <link=>Lines</link>, <link=>Filter</link> and <link=>Cooler</link>");
		underneathBusQuestions.Add("5","D_Underneath_Bus 5 Items:Fluid Leaks - <link=>Oil</link>, <link=>Coolant</link>, <link=>Transmission</link>, <link=>Power Steering</link> and <link=>DEF</link>");
		underneathBusQuestions.Add("6","D_Underneath_Bus 6 Items:Fuel and DEF Tank - <link=>Leaks</link>, <link=>Mounting</link>, <link=>Hoses</link> and <link=>Wiring</link> ");
		underneathBusQuestions.Add("7","D_Underneath_Bus 7 Items:Brake Equipment — <link=>ABS</link>, <link=>Lines</link>, <link=>Valves</link>, <link=>Reservoir Mounting</link> and <link=>Bleed Reservoirs</link> ");
		underneathBusQuestions.Add("8","D_Underneath_Bus 8 Items:Driveline - <link=>Shafts</link>, <link=>U-Joints</link>, <link=>Yokes</link>, <link=>Hanger Bearings</link>, <link=>Guards Driveshaft</link> and <link=>Park brake</link> ");
		underneathBusQuestions.Add("9","D_Underneath_Bus 9 Items:Rear Suspension - <link=>Axle Housing</link>, <link=>Vent</link>, <link=>Differential</link>, <link=>Springs</link>, <link=>U-Bolts</link>, <link=>Shocks</link>, <link=>Spring Shackles</link>, <link=>Pins and Bushings</link>, <link=>Hangers</link>, <link=>Seals</link> and <link=>Wheel Bearings</link> ");
		underneathBusQuestions.Add("10","D_Underneath_Bus 10 Items:Rear Brakes - <link=>Hoses</link>, <link=>Lines</link>, <link=>Chambers</link>, <link=>Slack Adjusters</link>, <link=>Push rods</link>, <link=>Linings</link>, <link=>Drums</link>, <link=>Rotors and Wheel Cylinders</link> or <link=>Calipers</link>. <link=>Check and Adjust MSA-Equipped Brakes</link>. <link=>Do Not Adjust ASA-Equipped Brakes</link>. <link=>Disc Brakes</link>");
		underneathBusQuestions.Add("11","D_Underneath_Bus 11 Items:Body Securement and Structure - <link=>Hold Downs</link>, <link=>Floor</link>, <link=>Outriggers</link>, <link=>Braces</link>, <link=>Skirts</link>, <link=>Mud Flaps</link> and <link=>Chassis Frame Rails</link> ");
		underneathBusQuestions.Add("12","D_Underneath_Bus 12 Items:Exhaust System - <link=>Leaks</link>, <link=>Mounting</link>, <link=>Muffler</link>, <link=>Tailpipe and DEF</link>, <link=>DPF System</link> ");
		underneathBusQuestions.Add("13","D_Underneath_Bus 13 Items:Wheels and Tires - <link=>Tread Depth</link>, <link=>Pressure</link>, <link=>Damage</link>, <link=>Matching</link>, <link=>Alignment</link> and <link=>Wheel Hardware</link>");


		lubMaintenanceQuestions = new Dictionary<string, string>();
		lubMaintenanceQuestions.Add("1", "E_Lub_Maintenance 1 Items:Change Oil and Replace Oil Filter(s) Qts.");
		lubMaintenanceQuestions.Add("2", "E_Lub_Maintenance 2 Items:Replace Fuel Filter(s) <link=>Primary</link>/<link=>Secondary</link> and <link=>Drain Separator</link>");
		lubMaintenanceQuestions.Add("3", "E_Lub_Maintenance 3 Items:Replace Transmission Filter(s) Qts.");
		lubMaintenanceQuestions.Add("4", "E_Lub_Maintenance 4 Items:Replace Air Compressor Filter (if applicable) . ");
		lubMaintenanceQuestions.Add("5", "E_Lub_Maintenance 5 Items:Replace Power Steering Filter Pts. ");
		lubMaintenanceQuestions.Add("6", "E_Lub_Maintenance 6 Items:Replace Engine Air Cleaner Filter ");
		lubMaintenanceQuestions.Add("7", "E_Lub_Maintenance 7 Items:Replace Coolant Filter (if applicable) ");
		lubMaintenanceQuestions.Add("8", "E_Lub_Maintenance 8 Items:Test Starting and Charging System Amps Volts ");
		lubMaintenanceQuestions.Add("9", "E_Lub_Maintenance 9 Items:Lubricate Chassis and Body Lbs.");
		lubMaintenanceQuestions.Add("10", "E_Lub_Maintenance 10 Items:Air Conditioning If equipped, perform A/C system preventive maintenance according to manufacturer recommendations and district procedure. ");
		lubMaintenanceQuestions.Add("11", "E_Lub_Maintenance 11 Items:Fire Suppression — If equipped, perform the preventive maintenance per ATSSI MDS Manual");
	


		// Three road-test questions; with only three keys, the fourth lookup in this category
		// already returns the sentinel.
		roadTestQuestions = new Dictionary<string, string>();
		roadTestQuestions.Add("1", "F_Road_Test 1 Items:Brake Performance - <link=>Park Brake</link>, <link=>Stopping Distance</link> and <link=>Equalization</link> ");
		roadTestQuestions.Add("2", "F_Road_Test 2 Items:Engine, Transmission and Driveline - <link=>Engine Performance</link>, <link=>Governor</link> and <link=>Shifting</link> ");
		roadTestQuestions.Add("3", "F_Road_Test 3 Items:Steering and Handling - <link=>Free Play</link>, <link=>Power Assist, Column</link>. <link=>Tracking and Turning Radius</link> ");


	}
	/// <summary>
	/// Picks the table for the category name and returns the text stored under QuestionKey. For
	/// example GetQuestion("B_OutSide_Bus", "3") returns the third exterior question, while key "6"
	/// in that table returns "Key not found." because it holds only five entries. The selected
	/// table is kept in the myDict field, so a name that matches no case falls through and the
	/// lookup reuses the table chosen by the previous call.
	/// </summary>
	public string GetQuestion(string SubCategory, string QuestionKey)
	{
		switch (SubCategory)
		{
			case("A_Inside_Bus"): myDict = insideBusQuestions; break;
			case("B_OutSide_Bus"): myDict = outsideBusQuestions; break;
			case("C_Engine_Comparment"): myDict = engineCompartmentQuestions; break;
			case("D_Underneath_Bus"): myDict = underneathBusQuestions; break;
			case("E_Lub_Maintenance"):myDict = lubMaintenanceQuestions;break;
			case("F_Road_Test"):myDict = roadTestQuestions;break;
		}
		return getValuefromDictionary(myDict, QuestionKey);
	}
	

	/// <summary>
	/// Builds the same "Category N Items:item" string that removeIndividualItem later searches for;
	/// with Category "A_Inside_Bus", number "1" and item "First Aid Kit" the entry is "A_Inside_Bus
	/// 1 Items:First Aid Kit".
	/// </summary>
	public void saveIndividualItem(string Category, string questionNumber, string item)
	{
		// Plain concatenation with a single space between category and number and no space after
		// the colon.
		individualItemsQD.Add(Category+" "+questionNumber+" Items:"+item);
	}
	/// <summary>
	/// Removes one flagged item: first asks the MainHandler object to drop its problems for that
	/// item, then deletes the matching list entry.
	/// </summary>
	public void removeIndividualItem(string Category, string questionNumber, string item)
	{
		// GameObject.Find returns null when no active object has this name, and GetComponent would
		// then throw, so this method needs a MainHandler object in the scene.
		mhandler = GameObject.Find("MainHandler").GetComponent<MainHandler>();
		mhandler.RemoveItemProblems(Category, questionNumber, item);
		
		// Index of the current entry, kept by hand because foreach gives no position.
		int count = 0;
		string thisItem = Category+" "+questionNumber+" Items:"+item;
		// Compares with ==, which for strings is an ordinal, case-sensitive content match, so
		// "first aid kit" would not remove "First Aid Kit".
		foreach ( var i in individualItemsQD)
		{
			if(i == thisItem)
			{
				// Only the first matching entry goes; any duplicate saved earlier stays in the
				// list.
				individualItemsQD.RemoveAt(count);
				// Leaving the loop right after RemoveAt matters: continuing a foreach over a List
				// that has just changed throws InvalidOperationException.
				break;
			}
			count ++;
		}
	}



	// method to get the Key,Value from Dictionary
	string getValuefromDictionary(Dictionary <string,string> dictionary, string key)
	{
		// Returns the stored text when the key exists, otherwise the literal "Key not found."; the
		// question screen treats that literal as the end of a category, so changing it here means
		// changing it there too.
		if (dictionary.ContainsKey (key))
		{
			string value;
			dictionary.TryGetValue(key, out value);
			return value;
		}
		return "Key not found.";
	}

}//End of Class
