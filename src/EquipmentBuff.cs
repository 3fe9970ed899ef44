/*
 * Applies the in-battle effects of a battler's exclusive equipment. Each public hook looks up the
 * battler's PokemonData in DataManager.I.currData.pokemons by inBagIndex. It does nothing when no
 * exclusive item is equipped; otherwise it branches on the item id to a private handler.
 * AttackBuff, DefenseBuff, StartBattle and BoutEnd switch on itemId_equip, while AfterDamage and
 * ChangeHealth switch on itemData.hashId. Handlers that take a damage or heal amount by ref
 * rewrite it in place for the caller. The rest change stat levels, abnormal states, ability values
 * or health directly. Static fields hold the state of item 4106, which StartBattle resets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 专属装备buff
/// 设计与实现已专属装备为治疗对象的buff
/// 每个专属装备提供多项效果
/// </summary>
public class EquipmentBuff {

    /// <summary>
    /// Shared across all instances and battlers. The first low-health call of AfterDamage_4106 with
    /// battling true grants invincibility and clears this flag, so later qualifying calls take the
    /// else branch instead. Only the battling-false path sets it back to true.
    /// </summary>
    static bool canGrantInvincibility = true;
    /// <summary>
    /// Cleared by AfterDamage_4106 on the second qualifying low-health hit while locksLeft is still at
    /// least 1. Nothing in this class sets it back to true.
    /// </summary>
    public static bool isCanClickFightBtn = true;
    /// <summary>
    /// Limits how often isCanClickFightBtn can be cleared. It starts at 1, and the first clear
    /// drops it to 0, so further qualifying hits skip that step. Only the battling-false path of
    /// AfterDamage_4106 restores it to 1.
    /// </summary>
    private static int locksLeft = 1;

    #region 攻击时buff
    
    /// <summary>
    /// 触发攻击时buff
    /// </summary>
    /// <param name="attacker"> 进行攻击的我方精灵</param>
    /// <param name="defencer"> 受攻击方精灵</param>
    /// <param name="dmg"> 伤害值</param>
    /// <param name="skill"> 释放的技能</param>
    public void AttackBuff(BattlePkm attacker, BattlePkm defencer, ref int dmg, SkillDataInDB skill)
    {
        // The effect comes from the attacker's own equipment; DefenseBuff does the same lookup for
        // the defender.
        PokemonData po = DataManager.I.currData.pokemons[attacker.inBagIndex];
        //如果有携带专属装备
        if (po.HasEquipItem_equip())
        {
            ItemData itemData = po.GetEquipItemData_equip();
            // Handlers that get dmg by ref can change the damage the caller goes on to use. Those
            // that get it by value only test it, mostly as dmg > 0 so they act only on a hit. Ids
            // with no case here have no attack-time effect.
            switch (po.itemId_equip)
            {
                case 4101:
                    AttackBuff_4101(itemData, ref dmg);
                    break;
                case 4102:
                    AttackBuff_4102(itemData, defencer, dmg);
                    break;
                case 4110:
                    AttackBuff_4110(itemData, attacker, skill.damageType);
                    break;
                case 4112:
                    AttackBuff_4112(itemData, defencer, ref dmg);
                    break;
                case 4114:
                    AttackBuff_4114(itemData, attacker, skill.damageType, skill);
                    break;
                case 4115:
                    AttackBuff_4115(itemData, dmg);
                    break;
                case 4116:
                    AttackBuff_4116(itemData, defencer, ref dmg);
                    break;
                case 4117:
                    AttackBuff_4117(itemData, attacker, dmg);
                    break;
                case 4118:
                    AttackBuff_4118(itemData, attacker, ref dmg);
                    break;
                case 4119:
                    AttackBuff_4119(itemData, ref dmg, skill.damageType);
                    break;
                case 4121:
                    AttackBuff_4121(itemData, defencer, dmg);
                    break;
                case 4122:
                    AttackBuff_4122(itemData, ref dmg);
                    break;
                case 4123:
                    // 4123 and 4127 also appear in DefenseBuff; the true flag here selects their
                    // attacker branch.
                    DefenseBuff_4123(itemData, ref dmg, skill, true);
                    break;
                case 4127:
                    AttackBuff_4127(itemData, ref dmg, true);
                    break;
                case 4131:
                    AttackBuff_4131(itemData, attacker, dmg);
                    break;
                case 4132:
                    AttackBuff_4132(itemData, dmg);
                    break;
                case 4135:
                    AttackBuff_4135(itemData, attacker, defencer);
                    break;
                case 4137:
                    AttackBuff_4137(itemData, defencer, dmg);
                    break;
                case 4138:
                    AttackBuff_4138(itemData, dmg);
                    break;
                case 4141:
                    AttackBuff_4141(itemData, defencer, dmg);
                    break;
                case 4145:
                    AttackBuff_4145(itemData, attacker, dmg);
                    break;
                case 4146:
                    AttackBuff_4146(itemData, defencer, dmg);
                    break;
                case 4148:
                    AttackBuff_4148(itemData, attacker, ref dmg);
                    break;
                case 4149:
                    AttackBuff_4149(itemData, dmg);
                    break;
                case 4150:
                    AttackBuff_4150(itemData, defencer, dmg);
                    break;
                case 4151:
                    AttackBuff_4151(itemData, defencer, dmg);
                    break;
                case 4153:
                    AttackBuff_4153(itemData, defencer, ref dmg);
                    break;
                case 4154:
                    AttackBuff_4154(itemData, defencer, dmg);
                    break;
                case 4156:
                    AttackBuff_4156(itemData, defencer, dmg);
                    break;
                case 4158:
                    AttackBuff_4158(itemData, defencer, ref dmg);
                    break;
                case 4159:
                    AttackBuff_4159(itemData, defencer, skill);
                    break;
            }
        }
    }
    /// <summary>
    /// 触发受伤时buff
    /// </summary>
    /// <param name="defencer"> 受攻击方</param>
    /// <param name="attacker"> 进行攻击的我方精灵</param>
    /// <param name="dmg"> 伤害值</param>
    /// <param name="skill"> 受攻击方释放的技能</param>
    public void DefenseBuff(BattlePkm attacker, BattlePkm defencer, ref int dmg, SkillDataInDB skill)
    {
        // Mirror of AttackBuff's lookup: the defender's own equipment decides the effect.
        PokemonData po = DataManager.I.currData.pokemons[defencer.inBagIndex];
        //如果有携带专属装备
        if (po.HasEquipItem_equip())
        {
            ItemData itemData = po.GetEquipItemData_equip();

            // The defender's item is used, but several handlers (4120, 4124, 4130, 4136, 4147) act
            // on the attacker, so the attacker-then-defencer argument order matters.
            switch (po.itemId_equip)
            {
                case 4108:
                    DefenseBuff_4108(itemData, ref dmg,skill.damageType);
                    break;
                case 4111:
                    DefenseBuff_4111(itemData, defencer, dmg);
                    break;
                case 4120:
                    DefenseBuff_4120(itemData, attacker, dmg);
                    break;
                case 4123:
                    DefenseBuff_4123(itemData, ref dmg, skill, false);
                    break;
                case 4124:
                    DefenseBuff_4124(itemData, attacker, dmg);
                    break;
                case 4130:
                    DefenseBuff_4130(itemData, attacker, defencer, dmg);
                    break;
                case 4133:
                    DefenseBuff_4133(itemData, ref dmg);
                    break;
                case 4134:
                    DefenseBuff_4134(itemData, defencer, dmg, skill);
                    break;
                case 4136:
                    DefenseBuff_4136(itemData, attacker, dmg);
                    break;
                case 4139:
                    DefenseBuff_4139(itemData, defencer, ref dmg);
                    break;
                case 4143:
                    DefenseBuff_4143(itemData, ref dmg, skill.damageType);
                    break;
                case 4144:
                    DefenseBuff_4144(itemData, ref dmg, skill.damageType);
                    break;
                case 4147:
                    DefenseBuff_4147(itemData, attacker, dmg, skill.damageType);
                    break;
                case 4157:
                    DefenseBuff_4157(itemData, defencer, dmg);
                    break;
                case 4127:
                    // false selects the ×1.2 branch of AttackBuff_4127 for damage this battler
                    // takes.
                    AttackBuff_4127(itemData, ref dmg, false);
                    break;
            }
        }
    }
    

    /// <summary>
    /// 上场时buff
    /// </summary>
    /// <param name="bpm">精灵</param>
    /// <param name="isEnter">是否是上场</param>
    public void StartBattle(BattlePkm bpm, bool isEnter)
    {
        // Called with isEnter true on entry and false on exit. The stat handlers add on entry and
        // remove on exit, so a value returns to its start only if both calls pair up with the same
        // item grade.
        PokemonData po = DataManager.I.currData.pokemons[bpm.inBagIndex];

        if (po.HasEquipItem_equip())
        {
            ItemData itemData = po.GetEquipItemData_equip();

            switch (po.itemId_equip)
            {
                case 4103:
                    StartBattle_4103(itemData, bpm, isEnter);
                    break;
                case 4125:
                    StartBattle_4125(itemData, bpm, isEnter);
                    break;
                case 4128:
                    StartBattle_4128(itemData, bpm, isEnter);
                    break;
                case 4129:
                    StartBattle_4129(itemData, bpm, isEnter);
                    break;
                case 4135:
                    StartBattle_4135(itemData, bpm, isEnter);
                    break;
                case 4155:
                    StartBattle_4155(itemData, bpm, isEnter);
                    break;
                // 4106 ignores isEnter and passes battling false, which resets the shared 4106
                // state each time a holder enters or leaves.
                case 4106:
                    AfterDamage_4106(itemData, bpm,false);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 回合开始
    /// </summary>
    /// <param name="bpm"></param>
    public void BoutStart(BattlePkm bpm)
    {
        PokemonData po = DataManager.I.currData.pokemons[bpm.inBagIndex];

        if (po.HasEquipItem_equip())
        {
            // Applies to any equipped exclusive item, whatever its id, each time a round starts.
            bpm.ChangePropertyLevel(4, 1);
        }
    }

    /// <summary>
    /// 回合结束
    /// </summary>
    /// <param name="bpm"></param>
    public void BoutEnd(BattlePkm bpm)
    {
        PokemonData po = DataManager.I.currData.pokemons[bpm.inBagIndex];

        if (po.HasEquipItem_equip())
        {
            ItemData itemData = po.GetEquipItemData_equip();

            switch (po.itemId_equip)
            {
                case 4105:
                    BoutEnd_4105(itemData, bpm);
                    break;
                case 4126:
                    BoutEnd_4126(itemData,bpm);
                    break;
                case 4140:
                    BoutEnd_4140(itemData, bpm);
                    break;
                case 4142:
                    BoutEnd_4142(itemData, bpm);
                    break;
                case 4152:
                    BoutEnd_4152(itemData, bpm);
                    break;
                case 4161:
                    BoutEnd_4161(itemData, bpm);
                    break;
                default:
                    break;
            }
        }
    }

    //攻击时buff
    #region 攻击时buff
    //小锳镲（攻击命中时有概率ATK提升1级）
    private void AttackBuff_4101(ItemData itemData, ref int dmg)
    {
        // A hit of 0 or less is left unchanged. CeilToInt rounds every boost up, so a hit of 1 at
        // grade 1 becomes 2 (1 × 1.02 = 1.02). A grade outside 1..5 leaves dmg as it is.
        if (dmg > 0) //仅当伤害大于0时触发属性变化
        {
            if (itemData.grade == 1)
            {
                dmg = Mathf.CeilToInt(dmg * 1.02f);
            }
            else if (itemData.grade == 2)
            {
                dmg = Mathf.CeilToInt(dmg * 1.04f);
            }
            else if (itemData.grade == 3)
            {
                dmg = Mathf.CeilToInt(dmg * 1.06f);
            }
            else if (itemData.grade == 4)
            {
                dmg = Mathf.CeilToInt(dmg * 1.09f);
            }
            else if (itemData.grade == 5)
            {
                dmg = Mathf.CeilToInt(dmg * 1.12f);
            }
        }
    }

    //尾钩刺（攻击命中时有概率使敌ATK降低1级）
    private void AttackBuff_4102(ItemData itemData, BattlePkm defencer, int dmg)
    {
        if (dmg > 0) //仅当伤害大于0时触发属性变化
        {
            // Wrapped once so every grade branch applies the same lowering; the lambda captures
            // defencer.
            System.Action func = () =>
            {
                defencer.ChangePropertyLevel(4, -1);
            };

            // Range(0, 100) on ints returns 0..99, so ran < 50 fires in 50 of the 100 outcomes.
            // Grade 5 skips the roll and always applies.
            int ran = UnityEngine.Random.Range(0, 100);
            if (itemData.grade == 1)
            {
                if (ran < 50)
                {
                    func();
                }
            }
            else if (itemData.grade == 2)
            {
                if (ran < 60)
                {
                    func();
                }
            }
            else if (itemData.grade == 3)
            {
                if (ran < 70)
                {
                    func();
                }
            }
            else if (itemData.grade == 4)
            {
                if (ran < 85)
                {
                    func();
                }
            }
            else if (itemData.grade == 5)
            {
                func();
            }
        }
    }

    //星动地鼠遥控器（变化攻击命中时ATK与DEF提升1级）
    private void AttackBuff_4110(ItemData itemData, BattlePkm attacker, DamageType dmgType)
    {
        // Gated on the skill's damage type rather than on dmg, so it fires even when the hit deals
        // nothing.
        if (dmgType == DamageType.Buff)//变化攻击
        {
            attacker.ChangePropertyLevel(1, 1);//提升物攻
            attacker.ChangePropertyLevel(3, 1);//提升physical防
        }
    }

    //冰凌（冰冻状态下使我方宝可梦造成的伤害提升50%）
    private void AttackBuff_4112(ItemData itemData,BattlePkm defencer,ref int dmg)
    {
        if (defencer.abnormal == AbnormalState.Frozen)//冰冻状态
        {
            Debug.Log("防御方为冰冻状态");
            // Rounded up: a hit of 7 becomes 10.5, then 11. With no dmg check, a hit of 0 stays 0.
            dmg = Mathf.CeilToInt(dmg * 1.5f);
        }
    }

    //弱电电池
    private void AttackBuff_4114(ItemData itemData,BattlePkm attacker,DamageType dmgType, SkillDataInDB skill)
    {
    }

    //蛋
    private int AttackBuff_4115(ItemData itemData, int dmg)
    {
        return dmg;
    }

    //火球（烧伤状态下使我方宝可梦造成的伤害提升50%）
    private void AttackBuff_4116(ItemData itemData, BattlePkm defencer, ref int dmg)
    {
        Debug.Log(defencer.abnormal);
        // No dmg check here; a hit of 0 stays 0 because ceil(0) is 0.
        if (defencer.abnormal == AbnormalState.Burn)//烧伤状态
        {
            Debug.Log("防御方为烧伤状态");
            dmg =Mathf.CeilToInt(dmg * 1.5f);
        }
    }

    //硬石头 （携带专属装备时，攻击命中时ATKdf变化提升1级）
    private void AttackBuff_4117(ItemData itemData, BattlePkm attacker,int dmg)
    {
        if (dmg > 0)
        {
            // Raises level 6 by one step on each positive hit, so repeated hits keep stacking.
            attacker.ChangePropertyLevel(6,1);//提升赋值变化
        }
    }

    //短电线 （使后手攻击的我方宝可梦所造成的伤害提升50%）
    private void AttackBuff_4118(ItemData itemData, BattlePkm attacker,ref int dmg)
    {
        // firstAttack 0 selects this branch. 4135 and 4148 test for 1, so any other value triggers
        // none of the three.
        if (attacker.firstAttack == 0)//后手攻击
        {
            Debug.Log("我方精灵是后手攻击");
            dmg = Mathf.CeilToInt(dmg * 1.5f);
        }
    }

    //牛角（物理攻击时造成的伤害增加50%，变化以及特殊攻击无法触发效果）
    private void AttackBuff_4119(ItemData itemData,ref int dmg,DamageType dmgType)
    {
        if (dmg > 0)
        {
            Debug.Log($"造成什么类型的伤害————————————————————————————————————dmgType = {dmgType}");
            // Needs both a positive hit and a Physical damage type; Specific and Buff skills are
            // left unchanged.
            if (dmgType == DamageType.Physical)//物理攻击
            {
                dmg = Mathf.CeilToInt(dmg * 1.5f);
            }
        }
    }

    //加速靴 （攻击命中时会使对方的防御降低50%）
    private void AttackBuff_4121(ItemData itemData, BattlePkm defencer,int dmg)
    {
        if (dmg > 0)
        {
            // Only the ability object's defence is changed. dmg is a copy here, so the current
            // hit's damage is unaffected.
            PokemonAbility ab = defencer.GetPkmAbilty();
            Debug.Log($"__________________________{"**********************************"}___________________________ab.defence = {ab.defence}");
            // Rounding up keeps defence from reaching 0 through this line: 101 becomes 51, and 1
            // stays 1.
            ab.defence = Mathf.CeilToInt(ab.defence * 0.5f);//敌方的防御减少50%
            Debug.Log($"__________________________{"0000000000000000000000000000000000"}___________________________ab.defence = {ab.defence}");
        }
    }

    //碎石带（攻击命中后，使敌方宝可梦受到的伤害增加200）
    private void AttackBuff_4122(ItemData itemData,ref int dmg)
    {
        if (dmg > 0)
        {
            // A flat +200 only on a positive hit, so a 0-damage result stays 0.
            dmg = dmg + 200;
        }
        
    }

    //生命宝珠/黑暗宝珠/水属性宝珠/火属性宝珠/岩石宝珠/钢铁宝珠/潮湿地带/电气金板/森林珍宝/磐岩神座/烈贝/魔电石
    private void AttackBuff_4127(ItemData itemData,ref int dmg,bool isAttack)
    {
        Debug.Log($"isAttack = {isAttack}");
        // No dmg > 0 check; ceil keeps 0 at 0. Example: 9 becomes 13.5, then 14, when attacking,
        // and 9 becomes 10.8, then 11, when hit.
        if (isAttack)
        {
            //自己攻击导致的伤害
            dmg = Mathf.CeilToInt(dmg * 1.5f);
        }
        else
        {
            //对方攻击导致的伤害
            dmg = Mathf.CeilToInt(dmg * 1.2f);
        }
    }

    //超级音符 （变化技能造成伤害时，伤害变化提升1级）
    private void AttackBuff_4131(ItemData itemData,BattlePkm attacker,int dmg)
    {
        if (dmg > 0)
        {
            attacker.ChangePropertyLevel(6, 1);
        }
    }

    //荧光芦笋
    private void AttackBuff_4132(ItemData itemData,int dmg)
    {
        
    }

    //思维笼（携带专属装备时，攻击命中时会使先手进入“束缚”状态）
    private void AttackBuff_4135(ItemData itemData,BattlePkm attacker,BattlePkm defencer)
    {
        // No dmg check, so the state is applied even when the first-moving attack deals nothing.
        if (attacker.firstAttack == 1)//先手攻击
        {
             defencer.ChangeAbnormal(AbnormalState.Palsy);
        }
    }

    //微型芯片（命中的攻击会使敌方激活“印记”）
    private void AttackBuff_4137(ItemData itemData, BattlePkm defencer,int dmg)
    {
        if (dmg > 0)
        {
            Debug.Log($"敌方状态 = {defencer.abnormal}");
            defencer.ChangeAbnormal(AbnormalState.Palsy);
            Debug.Log($"————敌方状态 = {defencer.abnormal}");
        }
    }

    //磁铁
    private void AttackBuff_4138(ItemData itemData,int dmg)
    {
        
    }

    //硬盘 （命中的攻击会使敌方激活“紊乱印记”）
    private void AttackBuff_4141(ItemData itemData, BattlePkm defencer, int dmg)
    {
        if (dmg > 0)
        {
            Debug.Log($"敌方状态 = {defencer.abnormal}");
            defencer.ChangeAbnormal(AbnormalState.Chaos);
            Debug.Log($"————敌方状态 = {defencer.abnormal}");
        }
    }

    //电池机械台（变化攻击命中则SPA提升1级）
    private void AttackBuff_4145(ItemData itemData, BattlePkm attacker, int dmg)
    {
        if (dmg > 0)
        {
            attacker.ChangePropertyLevel(2, 1);
        }
    }

    //迷你航天飞机（物理攻击命中时使敌方ATK降低1级）
    private void AttackBuff_4146(ItemData itemData, BattlePkm defencer, int dmg)
    {
        if (dmg > 0)
        {
            defencer.ChangePropertyLevel(1, -1);
        }
    }

    //逃脱按钮（先手攻击时所造成的伤害提升50%）
    private void AttackBuff_4148(ItemData itemData,BattlePkm attacker,ref int dmg)
    {
        Debug.Log("判断先手或后手攻击——attacker.firstAttack = " + attacker.firstAttack);
        if (attacker.firstAttack == 1)//先手攻击
        {
            dmg = Mathf.CeilToInt(dmg * 1.5f);
        }
    }

    //冰箱（没有任何效果）
    private void AttackBuff_4149(ItemData itemData, int dmg)
    {
        
    }

    //冰雪机械台（命中的攻击会使敌方激活“冻结印记”）
    private void AttackBuff_4150(ItemData itemData, BattlePkm defencer, int dmg)
    {
        if (dmg > 0)
        {
            Debug.Log($"敌方状态 = {defencer.abnormal}");
            defencer.ChangeAbnormal(AbnormalState.Frozen);
            Debug.Log($"————敌方状态 = {defencer.abnormal}");
        }
    }

    //火焰机械台（命中的攻击会使带有烧伤印记的敌人进入“恐惧印记”状态，否则激活“烧伤”印记）
    private void AttackBuff_4151(ItemData itemData, BattlePkm defencer, int dmg)
    {
        // Order matters. A burned target is first cleared and switched to Afraid; a state does not
        // take hold over another, so the Burn below then leaves it Afraid. A positive hit burns a
        // target without a state.
        if (defencer.abnormal == AbnormalState.Burn)
        {
            Debug.Log($"敌方状态 = {defencer.abnormal}");
            defencer.ChangeAbnormal(AbnormalState.None);
            defencer.ChangeAbnormal(AbnormalState.Afraid);
            Debug.Log($"————敌方状态 = {defencer.abnormal}");
        }
        if (dmg > 0)
        {
            Debug.Log($"敌方状态 = {defencer.abnormal}");
            defencer.ChangeAbnormal(AbnormalState.Burn);
            Debug.Log($"————敌方状态 = {defencer.abnormal}");
        }
    }

    //匹配器 （攻击“束缚印记”状态的敌人时，所造成的伤害提升50%）
    private void AttackBuff_4153(ItemData itemData, BattlePkm defencer, ref int dmg)
    {
        if (defencer.abnormal == AbnormalState.Palsy)
        {
            // Uses the defender's current state with no dmg check: 5 becomes 7.5, then 8.
            dmg = Mathf.CeilToInt(dmg * 1.5f);
        }
    }

    //痛电池（命中的攻击会使敌方激活“束缚印记”）
    private void AttackBuff_4154(ItemData itemData, BattlePkm defencer, int dmg)
    {
        if (dmg > 0)
        {
            Debug.Log($"敌方状态 = {defencer.abnormal}");
            defencer.ChangeAbnormal(AbnormalState.Poisoning);
            Debug.Log($"————敌方状态 = {defencer.abnormal}");
        }
    }

    //智能病毒器（命中的攻击能使敌方激活“紊乱印记”）
    private void AttackBuff_4156(ItemData itemData, BattlePkm defencer, int dmg)
    {
        if (dmg > 0)
        {
            Debug.Log($"敌方状态 = {defencer.abnormal}");
            defencer.ChangeAbnormal(AbnormalState.Chaos);
            Debug.Log($"————敌方状态 = {defencer.abnormal}");
        }
    }

    //毒气盒子 （攻击“恐惧印记”状态的敌人时，所造成的伤害提升50%）
    private void AttackBuff_4158(ItemData itemData, BattlePkm defencer, ref int dmg)
    {
        if (defencer.abnormal == AbnormalState.Poisoning)
        {
            // Same rounded-up ×1.5 as 4153, keyed on Poisoning instead.
            dmg = Mathf.CeilToInt(dmg * 1.5f);
        }
    }
    //电焊机
    private void AttackBuff_4159(ItemData itemData, BattlePkm defencer, SkillDataInDB skill)
    {
        if (defencer.abnormal == AbnormalState.Poisoning)
        {


        }
    }

    //心灵香炉 （使用特殊攻击时，SPA提升20%）
    public void AttackBuff_4160(BattlePkm attacker, ref int dmg)
    {
        
            // Unconditional ×1.2, rounded up. No dispatcher in this class calls it, so the caller
            // decides when it applies.
            dmg = Mathf.CeilToInt(dmg * 1.2f);
        
    }

    #endregion

    //受伤时buff
    #region 受伤时buff
    //时例针 （受到特攻系攻击伤害时，降低至原本的50%）
    private void DefenseBuff_4108(ItemData itemData, ref int dmg, DamageType dmgType)
    {
        if (dmg > 0)
        {
            Debug.Log($"受到什么类型的伤害————————————————————————————————————dmgType = {dmgType}");
            // Only Specific damage is halved, rounded up: 9 becomes 4.5, then 5.
            if (dmgType == DamageType.Specific)//特殊攻击
            {
                dmg = Mathf.CeilToInt(dmg * 0.5f);
            }
        }
    }

    //腰带（防御方受到攻击时SPD降低1级）
    private void DefenseBuff_4111(ItemData itemData,BattlePkm defencer,int dmg)
    {
        if (dmg > 0)//仅当伤害大于0时触发属性变化
        {
             // Raises the holder's own level 4 on each positive hit it takes.
             defencer.ChangePropertyLevel(4, 1);
        }
    }

    //火炎珠（命中后下次回合使敌方进入“烧伤”状态）
    private void DefenseBuff_4120(ItemData itemData,BattlePkm attacker,int dmg)
    {
        if (dmg > 0)
        {
            Debug.Log($"敌方状态 = {attacker.abnormal}");
            // Applied to the attacker, not the holder, on each positive hit the holder takes.
            attacker.ChangeAbnormal(AbnormalState.Burn);
            Debug.Log($"————敌方状态 = {attacker.abnormal}");
        }
    }

    //威力持针器（当受到的伤害不叠加生命增减的数值时，激活此增幅效果）
    //生命宝珠/黑暗宝珠/水属性宝珠/火属性宝珠/岩石宝珠/钢铁宝珠/潮湿地带/电气金板/森林珍宝/磐岩神座/烈贝/魔电石
    private void DefenseBuff_4123(ItemData itemData, ref int dmg, SkillDataInDB skill,bool isAttack)
    {
        if (dmg > 0)
        {
            if (isAttack)
            {
                Debug.Log($"技能属性————————skill.attribute = {skill.attribute}");
                //自己攻击导致的伤害
                if (skill.attribute == 3)//技能属性与增幅属性相同
                {
                    dmg = Mathf.CeilToInt(dmg * 1.2f);
                }
            }
            else
            {
                //对方攻击导致的伤害
                Debug.Log($"该技能是否为克制技能————————skill.actionAtFirst = {skill.actionAtFirst}");
                // A skill with actionAtFirst set cuts positive damage taken by 20%, e.g. 10
                // becomes 8. skill.attribute is checked only in the attacking branch, where the
                // value 3 gives ×1.2.
                if (skill.actionAtFirst)//是否为克制技能
                {
                    dmg = Mathf.CeilToInt(dmg * 0.8f);
                }
            }
        }
    }

    //显形草（让攻击我方的宝可梦SPD -1级）
    private void DefenseBuff_4124(ItemData itemData, BattlePkm attacker, int dmg)
    {
        if (dmg > 0)
        {
            attacker.ChangePropertyLevel(5, -1);
        }
    }

    //气球（携带专属装备时，若受到的伤害将会使己方濒死，则有2倍攻击力（物攻或特攻，取决于原本属性）伤害对方）
    private void DefenseBuff_4130(ItemData itemData, BattlePkm attacker, BattlePkm defencer, int dmg)
    {
        // Compares the holder's current health with the incoming hit before that hit is
        // subtracted, so DefenseBuff must run before damage is applied. The int cast truncates:
        // health 10.5 against a hit of 10 gives 0 and triggers.
        int hpLeft = (int)(defencer.health - dmg);
        if (hpLeft <= 0)
        {
            //如果伤害将会使己方濒死
            PokemonAbility ab = defencer.GetPkmAbilty();

            // The counter-damage is half the holder's attack, rounded up: attack 75 gives 38,
            // taken from the attacker. dmg is passed by value, so the holder still takes the full
            // hit.
            int damage = Mathf.CeilToInt(ab.attack * 0.5f);
            attacker.ChangeHealth(-damage);
        }
    }

    //漂浮地雷（物理攻击命中时，造成的伤害减少30%，吸收特殊攻击）
    private void DefenseBuff_4133(ItemData itemData, ref int dmg)
    {
        // Applies to every hit, with no type or sign check. 10 becomes 7, 3 becomes 2.1 and then
        // 3, and a hit of 1 stays 1 because ceil rounds up.
        dmg = Mathf.CeilToInt(dmg * 0.7f);
    }

    //心灵地板（对特殊攻击免疫，并按照具体减伤数值提升相关能力）
    private void DefenseBuff_4134(ItemData itemData, BattlePkm defencer, int dmg,SkillDataInDB skill)
    {
        if (dmg > 0)
        {
            Debug.Log($"技能属性————skill.attribute = {skill.attribute}");
            // Attribute 6 raises the holder's levels 0 and 2. dmg is passed by value, so the hit
            // itself is not reduced here.
            if (skill.attribute == 6)//属性为幻系
            {
                defencer.ChangePropertyLevel(0, 1);
                defencer.ChangePropertyLevel(2, 1);
            }
        }
    }

    //恐怖水晶（施法“物理攻击”将会使我方宝可梦进入“束缚”状态）
    private void DefenseBuff_4136(ItemData itemData, BattlePkm attacker,int dmg)
    {
        if (dmg > 0)
        {
            Debug.Log($"敌方状态 = {attacker.abnormal}");
            // Applied to the attacker on each positive hit the holder takes.
            attacker.ChangeAbnormal(AbnormalState.Palsy);
            Debug.Log($"————敌方状态 = {attacker.abnormal}");
        }
    }

    //聚光灯（物理攻击不会使生命值降低于精灵体力值的20%）
    private void DefenseBuff_4139(ItemData itemData, BattlePkm defencer, ref int dmg)
    {
        if (dmg > 0)
        {
            // The cap is 20% of current health, not max health, so it shrinks as health falls: at
            // 50 health a hit of 30 becomes 10. There is no damage-type check here. At 5 health or
            // less the cap rounds up to 1.
            int maxDmg = Mathf.CeilToInt(defencer.health * 0.2f);
            if (dmg > maxDmg)
            {
                dmg = maxDmg;
            }
        }
    }

    //机械神殿（对方攻击该精灵物攻特攻所造成的伤害会降低50%）
    private void DefenseBuff_4143(ItemData itemData, ref int dmg, DamageType dmgType)
    {
        if (dmg > 0)
        {
            Debug.Log($"受到什么类型的伤害————————————————————————————————————dmgType = {dmgType}");
            if (dmgType == DamageType.Specific)//特殊攻击
            {
                // Halves only Specific damage, rounded up, by the same rule as DefenseBuff_4108.
                dmg = Mathf.CeilToInt(dmg * 0.5f);
            }
        }
    }

    //保食板（对方攻击该精灵时物攻所造成的伤害会降低20）
    private void DefenseBuff_4144(ItemData itemData, ref int dmg, DamageType dmgType)
    {
        if (dmg > 0)
        {
            Debug.Log($"受到什么类型的伤害————————————————————————————————————dmgType = {dmgType}");
            if (dmgType == DamageType.Physical)//物理攻击
            {
                // A flat 20 is removed from positive physical hits. A hit under 20 comes out
                // negative, e.g. 15 becomes -5, and that value goes back to the caller.
                dmg = dmg - 20;
            }
        }
    }

    //铁刺球（对方攻击该精灵物攻会给对方造成此次伤害的10%）
    private void DefenseBuff_4147(ItemData itemData, BattlePkm attacker, int dmg, DamageType dmgType)
    {
        if (dmg > 0)
        {
            Debug.Log($"受到什么类型的伤害————————————————————————————————————dmgType = {dmgType}");
            if (dmgType == DamageType.Physical)//物理攻击
            {
                // The reflected share is rounded up, so any positive physical hit reflects at
                // least 1: 25 gives 3, and 1 gives 1. The holder's dmg is not changed.
                int reflectDmg = Mathf.CeilToInt(dmg * 0.1f);

                Debug.Log(attacker.health);
                attacker.ChangeHealth(-reflectDmg);//敌方收到的伤害
                Debug.Log(attacker.health);
            }
        }
    }

    //金属涂层（没有效果）
    private void DefenseBuff_4157(ItemData itemData, BattlePkm defencer, int dmg)
    {
        
    }

    #endregion
    #endregion

    #region 上场调用

    //小硬币（入场即获得10速度提升，退场时则降低速度）
    private void StartBattle_4103(ItemData itemData,BattlePkm bpm,bool isEnter)
    {
        // Flat speed change by grade. The exit branch subtracts exactly what entry added, so the
        // two balance only when the grade is the same on both calls.
        PokemonAbility ab = bpm.GetPkmAbilty();
        if (isEnter)
        {
            if (itemData.grade == 1)
            {
                ab.speed = ab.speed + 10;
            }
            else if (itemData.grade == 2)
            {
                ab.speed = ab.speed + 20;
            }
            else if (itemData.grade == 3)
            {
                ab.speed = ab.speed + 30;
            }
            else if (itemData.grade == 4)
            {
                ab.speed = ab.speed + 45;
            }
            else if (itemData.grade == 5)
            {
                ab.speed = ab.speed + 60;
            }
        }
        else
        {
            if (itemData.grade == 1)
            {
                ab.speed = ab.speed - 10;
            }
            else if (itemData.grade == 2)
            {
                ab.speed = ab.speed - 20;
            }
            else if (itemData.grade == 3)
            {
                ab.speed = ab.speed - 30;
            }
            else if (itemData.grade == 4)
            {
                ab.speed = ab.speed - 45;
            }
            else if (itemData.grade == 5)
            {
                ab.speed = ab.speed - 60;
            }
        }
    }

    //火价石（入场即获得3级攻击提升，退场时则降低攻击）
    private void StartBattle_4125(ItemData itemData, BattlePkm bpm, bool isEnter)
    {
        PokemonAbility ab = bpm.GetPkmAbilty();
        Debug.Log(ab.speed);
        if (isEnter)
        {
            // Entry rounds up and exit rounds down, so an unchanged integer comes back exactly: 11
            // becomes 13.2, then 14, on entry, and 14 / 1.2 becomes 11.67, then 11, on exit.
            ab.speed = Mathf.CeilToInt(ab.speed * 1.2f);
        }
        else
        {
            ab.speed = Mathf.FloorToInt(ab.speed / 1.2f);
        }
        Debug.Log(ab.speed);
    }

    //钢铁塔（入场即获得3级物防提升，退场时则降低物防）
    private void StartBattle_4128(ItemData itemData, BattlePkm bpm, bool isEnter)
    {
        PokemonAbility ab = bpm.GetPkmAbilty();
        Debug.Log(ab.attack);
        if (isEnter)
        {
            // Same round trip as StartBattle_4125, applied to attack.
            ab.attack = Mathf.CeilToInt(ab.attack * 1.2f);
        }
        else
        {
            ab.attack = Mathf.FloorToInt(ab.attack / 1.2f);
        }
        Debug.Log(ab.attack);
    }

    //啸叫芦笙（入场即获得2级特攻提升，退场时则降低特攻）
    private void StartBattle_4129(ItemData itemData, BattlePkm bpm, bool isEnter)
    {
        PokemonAbility ab = bpm.GetPkmAbilty();
        Debug.Log(ab.specificAttack);
        if (isEnter)
        {
            // Same round trip as StartBattle_4125, applied to specificAttack.
            ab.specificAttack = Mathf.CeilToInt(ab.specificAttack * 1.2f);
        }
        else
        {
            ab.specificAttack = Mathf.FloorToInt(ab.specificAttack/ 1.2f);
        }
        Debug.Log(ab.specificAttack);
    }

    //基础电池（登场即SPD提升2级，退场则SPD降低2级）
    private void StartBattle_4135(ItemData itemData, BattlePkm bpm, bool isEnter)
    {
        PokemonAbility ab = bpm.GetPkmAbilty();
        Debug.Log(ab.speed);
        if (isEnter)
        {
            // Same round trip as StartBattle_4125 on speed, so holding 4125 and 4135 at once is
            // impossible, as each call handles one item id.
            ab.speed = Mathf.CeilToInt(ab.speed * 1.2f);
        }
        else
        {
            ab.speed = Mathf.FloorToInt(ab.speed / 1.2f);
        }
        Debug.Log(ab.speed);
    }

    //超吸滴管（登场即会使对方精灵SPD -1级）
    private void StartBattle_4155(ItemData itemData, BattlePkm bpm, bool isEnter)
    {
        List<BattlePkm> allPkm = BattlePkm.GetAllPkms(false, false, false);
        // The target is whatever GetAllPkms returns first; the Count check avoids indexing an
        // empty list.
        if (allPkm.Count > 0)
        {
            Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++++++++++ " + allPkm[0].pkmName);
            if (isEnter)
            {
                // Entry lowers level 3 of that battler by one step; the exit branch passes 0 as
                // the change.
                allPkm[0].ChangePropertyLevel(3, -1);
            }
            else
            {
                allPkm[0].ChangePropertyLevel(3, 0);
            }
        }
    }
    #endregion

    #region 回合结束

    //破碎的机器 （20%的概率移除该精灵身上所有异常状态）
    private void BoutEnd_4105(ItemData itemData, BattlePkm bpm)
    {
        System.Action func = () =>
        {
            // Clears only a set state, so a battler in None is left alone.
            if (bpm.abnormal != AbnormalState.None)//异常状态
            {
                bpm.ChangeAbnormal(AbnormalState.None);
            }
        };

        // The chance by grade is 20/40/60/80%, and grade 5 always clears; there is one roll per
        // BoutEnd call.
        int ran = UnityEngine.Random.Range(0, 100);
        if (itemData.grade == 1)
        {
            if (ran < 20)
            {
                func();
            }
        }
        else if (itemData.grade == 2)
        {
            if (ran < 40)
            {
                func();
            }
        }
        else if (itemData.grade == 3)
        {
            if (ran < 60)
            {
                func();
            }
        }
        else if (itemData.grade == 4)
        {
            if (ran < 80)
            {
                func();
            }
        }
        else if (itemData.grade == 5)
        {
            func();
        }
    }

    //厚底靴 （我方每回合结束时，DEF提升1级）
    private void BoutEnd_4126(ItemData itemData, BattlePkm bpm)
    {
        // Combined with the +1 that BoutStart gives any holder, a 4126 holder gains two level-4
        // steps per round.
        bpm.ChangePropertyLevel(4, 1);
    }

    //定时炸弹 （我方每回合结束时，ATKSPA提升1级；但无法进行换人操作）
    private void BoutEnd_4140(ItemData itemData, BattlePkm bpm)
    {
        // Levels 1 and 3 each rise one step at every round end.
        bpm.ChangePropertyLevel(1, 1);
        bpm.ChangePropertyLevel(3, 1);
    }

    //短路摄像机 （我方每回合结束，会有10HP回复）
    private void BoutEnd_4142(ItemData itemData, BattlePkm bpm)
    {
        if (bpm.health < bpm.maxHealth)
        {
            // The heal is capped at the missing amount: max 100 with health 95 heals 5. The int
            // cast drops any fraction of missing health.
            int missingHp = (int)(bpm.maxHealth - bpm.health);
            if (missingHp >= 10)//满足回复
            {
                bpm.ChangeHealth(10);
            }
            else
            {
                bpm.ChangeHealth(missingHp);
            }
        }
    }

    //闪光绷带（我方每回合结束，会恢复30%最大体力值的HP）
    private void BoutEnd_4152(ItemData itemData,BattlePkm bpm)
    {
        if (bpm.health < bpm.maxHealth)
        {
            int missingHp = (int)(bpm.maxHealth - bpm.health);
            // 30% of max health, rounded up, and capped at what is missing: max 33 gives 9.9, then
            // 10, but with only 4 missing just 4 is healed.
            int healHp = Mathf.CeilToInt(bpm.maxHealth * 0.3f);
            if (missingHp >= healHp)//可回复30%
            {
                bpm.ChangeHealth(healHp);
            }
            else
            {
                bpm.ChangeHealth(missingHp);
            }
        }
    }

    //迷你跑步机（我方每回合结束，DF提升1级）
    private void BoutEnd_4161(ItemData itemData, BattlePkm bpm)
    {
        // Raises level 0 one step at every round end.
        bpm.ChangePropertyLevel(0, 1);
    }


    #endregion
    #region 受击后回调
    //应急发声匣（没有万全状态时，受到的攻击低于15%HP时，内置“替身”代替精灵承受本次伤害，效果消失后陷入“疲惫”状态）
    /// <summary>
    /// 受伤后调用：消除其它异常状态（回合内一次）
    /// </summary>
    /// <param name="battling"> true 有人上机 false 没人上机</param>
    public static void AfterDamage(BattlePkm bpm, bool battling)
    {
        // Static, so it works without an instance. Unlike AttackBuff and DefenseBuff, it switches
        // on itemData.hashId.
        PokemonData po = DataManager.I.currData.pokemons[bpm.inBagIndex];
        if (po.HasEquipItem_equip())
        {
            ItemData itemData = po.GetEquipItemData_equip();
            switch (itemData.hashId)
            {
                case 4106:
                    AfterDamage_4106(itemData, bpm,battling);
                    break;
                default:
                    break;
            }
        }
    }
    //应急发声匣（没有万全状态时，受到的攻击低于15%HP时，内置“替身”代替精灵承受本次伤害，效果消失后陷入“疲惫”状态）
    public static void AfterDamage_4106(ItemData itemData, BattlePkm bpm,bool battling)
    {
        // Runs on each qualifying hit. The first grants invincibility; the second removes it and,
        // while locksLeft allows, clears isCanClickFightBtn. Later hits only keep invincibility
        // off.
        System.Action func = () =>
        {
            if (canGrantInvincibility)
            {
                bpm.invincibility = true;
                canGrantInvincibility = false;
            }
            else
            {
                bpm.invincibility = false;
                if (locksLeft >= 1)
                {
                    locksLeft--;
                    isCanClickFightBtn = false;
                }
            }
        };
        if (battling)
        {
            // The threshold rises with grade, 15/18/21/25/30% of max health, inclusive. At health
            // 20 of 100 (0.2), grade 3 qualifies but grade 2 does not.
            float rate = bpm.health / bpm.maxHealth;
            if (itemData.grade == 1)
            {
                if (rate <= 0.15f)
                {
                    func();
                }
            }
            else if (itemData.grade == 2)
            {
                if (rate <= 0.18f)
                {
                    func();
                }
            }
            else if (itemData.grade == 3)
            {
                if (rate <= 0.21f)
                {
                    func();
                }
            }
            else if (itemData.grade == 4)
            {
                if (rate <= 0.25f)
                {
                    func();
                }
            }
            else if (itemData.grade == 5)
            {
                if (rate <= 0.3f)
                {
                    func();
                }
            }
        }
        else
        {
            // When not battling, the whole 4106 state is reset, so the next qualifying hit grants
            // invincibility again and the fight button can be locked once more.
            canGrantInvincibility = true;
            bpm.invincibility = false;
            locksLeft = 1;
        }
    }

    #endregion

    #region 控制体力

    /// <summary>
    /// Lets equipment react to a health change passed by ref. Only 4107 rewrites the amount; 4104
    /// ignores it and may raise a stat whatever its sign.
    /// </summary>
    public void ChangeHealth(BattlePkm bpm, ref int amount)
    {
        PokemonData po = DataManager.I.currData.pokemons[bpm.inBagIndex];
        if (po.HasEquipItem_equip())
        {
            ItemData itemData = po.GetEquipItemData_equip();
            switch (itemData.hashId)
            {
                case 4104:
                    ChangeHealth_4104(itemData, bpm);
                    break;
                case 4107:
                    ChangeHealth_4107(itemData, bpm,ref amount);
                    break;
            }
        }
    }

    //薄荷水晶 （1级之后，被吸取体力会使SPAsp提升1级；高等级概率性提升）
    //新增时调用：当生命发生增减时，有一定概率提升SP.ATK
    private void ChangeHealth_4104(ItemData itemData, BattlePkm bpm)
    {
        // Rolls on every call with this item, with a chance of 30/40/50/65/80% by grade; no grade
        // always succeeds.
        int ran = UnityEngine.Random.Range(0, 100);
        if (itemData.grade == 1)
        {
            if (ran < 30)
            {
                bpm.ChangePropertyLevel(2, 1);
            }
        }
        else if (itemData.grade == 2)
        {
            if (ran < 40)
            {
                bpm.ChangePropertyLevel(2, 1);
            }
        }
        else if (itemData.grade == 3)
        {
            if (ran < 50)
            {
                bpm.ChangePropertyLevel(2, 1);
            }
        }
        else if (itemData.grade == 4)
        {
            if (ran < 65)
            {
                bpm.ChangePropertyLevel(2, 1);
            }
        }
        else if (itemData.grade == 5)
        {
            if (ran < 80)
            {
                bpm.ChangePropertyLevel(2, 1);
            }
        }
    }
    //超速生命泉（1级-有效回合内，回复增加5%，以后逐级增加1%）
    private void ChangeHealth_4107(ItemData itemData, BattlePkm bpm,ref int amount)
    {
        // Scales any amount, losses included. 10 becomes 10.5 and then 11 at grade 1. -10 becomes
        // -10.5 and then -10, because ceil rounds toward positive, so a loss of 10 is left as it
        // is.
        if (itemData.grade == 1)
        {
            amount = Mathf.CeilToInt(amount * 1.05f);
        }
        else if (itemData.grade == 2)
        {
            amount = Mathf.CeilToInt(amount * 1.06f);
        }
        else if (itemData.grade == 3)
        {
            amount = Mathf.CeilToInt(amount * 1.07f);
        }
        else if (itemData.grade == 4)
        {
            amount = Mathf.CeilToInt(amount * 1.085f);
        }
        else if (itemData.grade == 5)
        {
            amount = Mathf.CeilToInt(amount * 1.1f);
        }
    }
    #endregion

}
