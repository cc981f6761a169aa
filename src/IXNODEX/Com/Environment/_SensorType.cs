/*
 * Lists sensor kinds; Undefined is 0, so default(SensorType) is Undefined.
 */
namespace IXNODEX.Com.Environment {
    public enum SensorType {
        Undefined = 0,
        Temperature,
        Humidity,
        Pressure
    }
}
