/*
 * Validates values entered for FlexRay settings. Each method converts an object to int and checks
 * it against a range, against the powers of two, or for evenness. When the platform reports
 * IsAutomated, a failing value raises ArgumentException; otherwise it is corrected to a nearby
 * allowed value and returned.
 */
using System;


namespace torneTec.PlatformObjects.FlexRay
{
    public static class FlexRayRangeCheckHelper
    {
        public static int DoIntRangeCheck(object currentValue, int lowerLimit, int upperLimit, DeviceExtensionBase basePlatform)
        {
            int result = 0;

            try
            {
                result = (int)System.Convert.ChangeType(currentValue, typeof(int));
            }
            catch (System.InvalidCastException)
            {
                // A value with no int conversion, including null, is reported as
                // ArgumentException.
                throw new ArgumentException();
            }


            // Non-automated example with limits 2..10: an input of 15 returns 10, and an input of
            // 0 returns 2.
            if (lowerLimit > result)
            {
                if(basePlatform.IsAutomated)
                    throw new ArgumentException();
                else
                    result = lowerLimit;
            }
            else if (upperLimit < result)
            {
                if (basePlatform.IsAutomated)
                    throw new ArgumentException();
                else
                    result = upperLimit;
            }

            return result;
        }

        public static int DoPow2RangeCheck(object currentValue, DeviceExtensionBase basePlatform)
        {
            int result = 0;

            try
            {
                result = (int)System.Convert.ChangeType(currentValue, typeof(int));
            }
            catch (System.InvalidCastException)
            {
                throw new ArgumentException();
            }

            // v steps through 1, 2, 4, 8, and so on, and a value between two powers is rounded up.
            // An input of 5 passes 1, 2 and 4, then meets 8 and returns 8 when not automated.
            int v = 1;

            // Zero and negative values become 1, the smallest power of two.
            if (result < v)
            {
                if (basePlatform.IsAutomated)
                    throw new ArgumentException();
                else
                    result = v;
            }
            else
            {
                for (int i = 1; i < 32; i++)
                {
                    if (result == v)
                    {
                        break;
                    }
                    if (result < v)
                    {
                        if (basePlatform.IsAutomated)
                            throw new ArgumentException();
                        else
                        {
                            result = v;
                            break;
                        }
                    }
                    v *= 2;
                }
            }

            return result;
        }

        public static int DoModulo2RangeCheck(object currentValue, int OldValue, DeviceExtensionBase basePlatform)
        {
            int result = 0;

            try
            {
                result = (int)System.Convert.ChangeType(currentValue, typeof(int));
            }
            catch (System.InvalidCastException)
            {
                throw new ArgumentException();
            }

            // Negative odd values also count as odd, because their remainder is -1.
            if ((result % 2) != 0)
            {
                if(basePlatform.IsAutomated)
                    throw new ArgumentException();
                else
                {
                    // An odd value moves one step further in the direction of the change from
                    // OldValue. An old value of 4 with input 5 gives 6; an old value of 6 with
                    // input 5 gives 4.
                    if (OldValue < result)
                    {
                        result++;
                    }
                    else
                    {
                        result--;
                    }
                }
            }

            return result;
        }
    }
}
