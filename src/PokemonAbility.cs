/*
 * Holds six stat values, reads and writes each one by an Abilities value or its integer, and
 * applies capped increases. AddStruggling adds another set's stats in field order from health to
 * speed, with each gain kept non-negative, each stat held at most at StrugglingMax and the total
 * at most at StrugglingTotalMax, and it stops once the total budget is used up. Scale and Clone
 * return new instances and leave this one unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public class PokemonAbility
{
    /// <summary>
    /// 255 caps one stat and 510 caps the total.
    /// </summary>
    public const int RacialMax = 999999;

    /// <summary>
    /// Per-stat cap that AddStruggling applies.
    /// </summary>
    public const int StrugglingMax = 255;

    public const int IndividualMax = 31;

    /// <summary>
    /// Cap on Total() that AddStruggling enforces through CanAllowStrugglingPoints.
    /// </summary>
    public const int StrugglingTotalMax = 510;

    public int celeMaxSize;

    public int health;

    public int attack;

    public int defence;

    public int specificAttack;

    public int specificDefence;

    public int speed;

    /// <summary>
    /// Null counts as empty, as does an instance whose six stats are all zero; celeMaxSize is not
    /// checked.
    /// </summary>
    public static bool IsEmptyOrNull(PokemonAbility pa)
    {
        return pa == null || (pa.health == 0 && pa.attack == 0 && pa.defence == 0 && pa.specificAttack == 0 && pa.specificDefence == 0 && pa.speed == 0);
    }

    /// <summary>
    /// Casts the integer to Abilities, so the result depends on that enum's numeric values; any
    /// value not matched below returns 0.
    /// </summary>
    public int GetAbilityParam(int index)
    {
        return this.GetAbilityParam((Abilities)index);
    }

    public int GetAbilityParam(Abilities abilities)
    {
        switch (abilities)
        {
            case Abilities.Health:
                return this.health;
            case Abilities.Attack:
                return this.attack;
            case Abilities.Defence:
                return this.defence;
            case Abilities.SpecificAttack:
                return this.specificAttack;
            case Abilities.SpecificDefence:
                return this.specificDefence;
            case Abilities.Speed:
                return this.speed;
        }

        return 0;
    }

    /// <summary>
    /// Casts the integer to Abilities in the same way; a value that matches no case leaves every
    /// stat unchanged.
    /// </summary>
    public void SetAbilityParam(int index, int val)
    {
        this.SetAbilityParam((Abilities)index, val);
    }

    public void SetAbilityParam(Abilities abilities, int val)
    {
        switch (abilities)
        {
            case Abilities.Health:
                this.health = val;
                break;
            case Abilities.Attack:
                this.attack = val;
                break;
            case Abilities.Defence:
                this.defence = val;
                break;
            case Abilities.SpecificAttack:
                this.specificAttack = val;
                break;
            case Abilities.SpecificDefence:
                this.specificDefence = val;
                break;
            case Abilities.Speed:
                this.speed = val;
                break;
        }
    }

    /// <summary>
    /// Sums the six stats; this is the value that CanAllowStrugglingPoints compares with
    /// StrugglingTotalMax.
    /// </summary>
    public int Total()
    {
        return this.health + this.attack + this.defence + this.specificAttack + this.specificDefence + this.speed;
    }

    /// <summary>
    /// Gives the room left under the 510 total and never goes negative: a total of 500 leaves 10,
    /// and a total of 520 leaves 0.
    /// </summary>
    public int CanAllowStrugglingPoints()
    {
        int total = this.Total();
        return (total >= StrugglingTotalMax) ? 0 : (StrugglingTotalMax - total);
    }

    /// <summary>
    /// Each stat gains pa's value, clamped between zero and the smaller of the total room and that
    /// stat's room under 255, and the total room is recomputed after every stat, so earlier stats
    /// use up the budget first. E.g. total 500, health 250, pa.health 20: room 10 and stat room 5,
    /// so health gains 5 and 5 points remain for attack.
    /// </summary>
    public void AddStruggling(PokemonAbility pa)
    {
        int pointsLeft = this.CanAllowStrugglingPoints();
        if (pointsLeft == 0)
        {
            return;
        }
        this.health += Mathf.Clamp(pa.health, 0, Mathf.Min(pointsLeft, StrugglingMax - this.health));
        pointsLeft = this.CanAllowStrugglingPoints();
        if (pointsLeft == 0)
        {
            return;
        }
        this.attack += Mathf.Clamp(pa.attack, 0, Mathf.Min(pointsLeft, StrugglingMax - this.attack));
        pointsLeft = this.CanAllowStrugglingPoints();
        if (pointsLeft == 0)
        {
            return;
        }
        this.defence += Mathf.Clamp(pa.defence, 0, Mathf.Min(pointsLeft, StrugglingMax - this.defence));
        pointsLeft = this.CanAllowStrugglingPoints();
        if (pointsLeft == 0)
        {
            return;
        }
        this.specificAttack += Mathf.Clamp(pa.specificAttack, 0, Mathf.Min(pointsLeft, StrugglingMax - this.specificAttack));
        pointsLeft = this.CanAllowStrugglingPoints();
        if (pointsLeft == 0)
        {
            return;
        }
        this.specificDefence += Mathf.Clamp(pa.specificDefence, 0, Mathf.Min(pointsLeft, StrugglingMax - this.specificDefence));
        pointsLeft = this.CanAllowStrugglingPoints();
        if (pointsLeft == 0)
        {
            return;
        }
        this.speed += Mathf.Clamp(pa.speed, 0, Mathf.Min(pointsLeft, StrugglingMax - this.speed));
    }

    /// <summary>
    /// Multiplies each stat by scale and rounds with Mathf.RoundToInt, which sends halves to the
    /// even integer: 5 * 0.5 = 2.5 gives 2.
    /// </summary>
    public PokemonAbility Scale(float scale)
    {
        return new PokemonAbility
        {
            health = Mathf.RoundToInt(this.health * scale),
            attack = Mathf.RoundToInt(this.attack * scale),
            defence = Mathf.RoundToInt(this.defence * scale),
            specificAttack = Mathf.RoundToInt(this.specificAttack * scale),
            specificDefence = Mathf.RoundToInt(this.specificDefence * scale),
            speed = Mathf.RoundToInt(this.speed * scale)
        };
    }

    /// <summary>
    /// Copies only the six stats into a new instance, so celeMaxSize keeps its default value.
    /// </summary>
    public PokemonAbility Clone()
    {
        return new PokemonAbility
        {
            health = this.health,
            attack = this.attack,
            defence = this.defence,
            specificAttack = this.specificAttack,
            specificDefence = this.specificDefence,
            speed = this.speed
        };
    }
}
