/*
 * Static helpers that convert between seconds and hour-minute-second arrays, widen or narrow int
 * and long arrays, and pick a random index by weight.
 */
using UnityEngine;
using System.Collections.Generic;


public static class MathfHelper 
{
    /// <summary>
    /// Splits seconds into [hours, minutes, seconds], and hours are not capped. For example, 3725
    /// gives 62 minutes with 5 seconds left over, then 1 hour with 2 minutes left over, so the
    /// result is [1, 2, 5].
    /// </summary>
    public static long[ ] ConvertToLTime (long seconds)
    {
        long[] time = new long[3];

        time[2] = seconds;
        time[1] = seconds / 60;
        time[2] -= time[1] * 60;

        time[0] = time[1] / 60;
        time[1] -= time[0] * 60;
        
        return time;
    }

    /// <summary>
    /// This is the inverse of ConvertToLTime and reads only the first three elements; [1, 2, 5]
    /// gives 3725.
    /// </summary>
    public static long ConvertToLSecond(long[] time){
        return time[0] * 3600 + time[1] * 60 + time[2];
    }

    public static long[ ] ConvertToLArr (int[] iArr)
    {
        long[] result = new long[iArr.Length];
        for(int i=0,length=iArr.Length;i<length;i++){
            result[i]=iArr[i];
        }
        return result;
    }
    public static int[] ConvertToIArr (long[] lArr)
    {
        int[] result = new int[lArr.Length];
        for(int i=0,length=lArr.Length;i<length;i++){
            result[i]=(int)lArr[i];
        }
        return result;
    }


    /// <summary>
    /// 传入权值集合,随机出其中的索引
    /// </summary>
    /// <returns>-1表示集合为空</returns>
    public static int RandomWeigh (List<int> weighs)
    {
        // The result stays -1 when the list is null or empty.
        int randomResult = -1;

        if (weighs != null)
        {
            int length = weighs.Count;
            // A single entry is returned without drawing, whatever its weight.
            if (length == 1)
            {
                randomResult = 0;
            }
            else if (length > 1)
            {
                // Builds running totals so that each index owns a slice of the range. For weights
                // [2, 3, 5], the totals are [2, 5, 10], and a draw from 0 to 9 maps 0–1 to index
                // 0, 2–4 to index 1 and 5–9 to index 2.
                int total = 0;
                int[] intervals = new int[length]; 
                for (int i = 0; i < length; i++)
                {
                    total += weighs[i];
                    intervals[i] = total;
                }
                int randomInt = Random.Range(0, total);
                for (int j = 0; j < length; j++)
                {
                    if (randomInt < intervals[j])
                    {
                        randomResult = j;
                        break;
                    }
                }
                // If no running total exceeds the draw, for example when every weight is zero, the
                // last index is returned.
                if (randomResult == -1)
                {
                    randomResult = length - 1;
                }
            }
        }
        return randomResult;
    }
}
