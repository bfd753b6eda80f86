/*
 * Loads tuning values from a LitJson object into properties settable only here: each key's text is
 * fetched with ParseGameParameter and converted with int.Parse or float.Parse, while FuelAmount
 * becomes a list through ParseFloatList. ParseGameData has to run before the values are read,
 * since until then they hold zero or null.
 */
using JsonData = LitJson.JsonData;
using System.Collections.Generic;
using System.Globalization;
public class CLYGameData : IGameData {
    public CLYGameData() {}
    public int guanyar{get;private set;}
    public List<float> TotalTimeLvl{get;private set;}
    public float upVelocity{get;private set;}
    public float leftVelocity{get;private set;}
    public float rightVelocity{get;private set;}
    public float downVelocity{get;private set;}
    public float turnAngle{get;private set;}
    public float turnVelocity{get;private set;}
    public float nauConsumptionOn{get;private set;}
    public float nauFillSpeed{get;private set;}
    public float nauConsumptionDefault{get;private set;}
    public List<float> fuelAmount{get;private set;}
    public float hitDamage{get;private set;}



	public override void ParseGameData (JsonData jsonData) {
		// Guanyar is the only key read with the extra true argument and the only one parsed as an
		// int, so text such as "2.5" makes int.Parse throw.
		guanyar = int.Parse(ParseGameParameter (jsonData, "Guanyar", true));
		// Invariant culture makes "0.25" read as 0.25 even where the device culture uses a comma
		// decimal separator; non-numeric text throws FormatException.
		nauFillSpeed= float.Parse(ParseGameParameter (jsonData, "nauFillSpeed"), CultureInfo.InvariantCulture);
		upVelocity=float.Parse(ParseGameParameter (jsonData, "upVelocity"), CultureInfo.InvariantCulture);
		leftVelocity=float.Parse(ParseGameParameter (jsonData, "leftVelocity"), CultureInfo.InvariantCulture);
		rightVelocity=float.Parse(ParseGameParameter(jsonData, "rightVelocity"), CultureInfo.InvariantCulture);
		downVelocity=float.Parse(ParseGameParameter (jsonData, "downVelocity"), CultureInfo.InvariantCulture);
		turnAngle=float.Parse(ParseGameParameter (jsonData, "turnAngle"), CultureInfo.InvariantCulture);
		turnVelocity=float.Parse(ParseGameParameter (jsonData, "turnVelocity"), CultureInfo.InvariantCulture);



		fuelAmount=ParseFloatList(jsonData,"FuelAmount");
		nauConsumptionOn=float.Parse(ParseGameParameter (jsonData, "nauConsumptionOn"), CultureInfo.InvariantCulture);
		nauConsumptionDefault=float.Parse(ParseGameParameter (jsonData, "nauConsumptionDefault"), CultureInfo.InvariantCulture);
		hitDamage=float.Parse(ParseGameParameter(jsonData,"hitDamage"), CultureInfo.InvariantCulture);

  }

	public override int ReturnGuanyar(){
		return guanyar;
	}


}
