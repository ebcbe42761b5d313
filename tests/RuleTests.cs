/*
 * Scenarios are built with Play's helpers: Build sets up the scene and returns its conveyor, Wait,
 * Turn and WorkDelivery advance time or input, and Printed or Host.lines read the log of played
 * sounds. Every test calls Build before acting, and private monster state is read by name through
 * Field.
 */
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// The rules the jobs rest on: the delivery's judgement, the debug flags, the flashlight's hold on
/// a monster and the end of a monster's path.
/// </summary>
public class RuleTests
{
    [Fact]
    public void TwoRottenAndNineGoodMissingPassButThreeRottenFail()
    {
        Build(skipWelcome: true);
        WorkDelivery(2, 9);
        Assert.True(Printed("Speaker plays Delivery Success") && !Printed("Speaker plays Delivery Failed"));
        // This runs in the same scene as the first delivery, so the failure follows a logged
        // success.
        WorkDelivery(3, 0);
        Assert.True(Printed("Speaker plays Delivery Failed"));
    }

    [Fact]
    public void TenGoodPiecesMissingFail()
    {
        Build(skipWelcome: true);
        WorkDelivery(0, 10);
        Assert.True(Printed("Speaker plays Delivery Failed"));
    }

    [Fact]
    public void TheDebugFlagsSkipDeliveriesAndDialogs()
    {
        ConveyorStateManager conveyor = Build(skipWelcome: true);
        conveyor.skipFirstDelivery = conveyor.skipSecondDelivery = conveyor.skipDeliveryDialog = true;
        // The 2.1 s wait lets the skip flags act; with all three set, both deliveries are skipped
        // and the second delivery's dialog never plays.
        Wait(2.1f);
        Assert.Equal(2, conveyor.DeliveryIndex);
        Assert.True(Printed("Speaker plays Delivery Success") && Printed("Conveyor Start plays Start Horn") && !Printed("Speaker plays Second Delivery"));

        // A fresh build resets the flags, so only the first delivery is skipped and the index
        // stops at 1.
        conveyor = Build(skipWelcome: true);
        conveyor.skipFirstDelivery = true;
        Wait(2.1f);
        Assert.Equal(1, conveyor.DeliveryIndex);
        Assert.True(Printed("Speaker plays First Delivery") && !Printed("Conveyor Start plays Start Horn"));
    }

    [Fact]
    public void TheFlashlightHoldsAMonsterAndCancelsItsFollowUp()
    {
        Build();
        Wait(0.5f, KeyCode.Mouse1);
        Monster monster = Monsters()[0];
        StartRoutine(monster, "CR_TryMove");
        // Holding Mouse1 through the move attempt is expected to keep spawnPosIndex at 0.
        Wait(5.1f, KeyCode.Mouse1);
        Assert.Equal(0, Field<int>(monster, "spawnPosIndex"));

        StartRoutine(monster, "CR_TryMove");
        Wait(4.5f, KeyCode.Mouse1);
        // Turning 180 degrees lets the pending move land, giving index 1 and a running sound.
        Turn(180f, 0f, KeyCode.Mouse1);
        Assert.Equal(1, Field<int>(monster, "spawnPosIndex"));
        Assert.True(Printed("Monster 1 plays Running 1") || Printed("Monster 1 plays Running 2"));

        Turn(180f, 0f, KeyCode.Mouse1);
        Wait(12f, KeyCode.Mouse1);
        // This wait holds no key; even so, the log must hold exactly one jumpscare.
        Wait(Room.Step);
        Wait(0.5f, KeyCode.Mouse1);
        Assert.Equal(1, Field<int>(monster, "spawnPosIndex"));
        Assert.Single(Host.lines, l => l.Contains("Jumpscare plays"));
    }

    [Fact]
    public void AMonsterAtItsLastPositionStaysThere()
    {
        Build();
        Wait(Room.Step);
        Monster monster = Monsters()[0];
        // Twenty moves 0.1 s apart, then 20 s, must leave the index at 3 and z between 2.5 and
        // 3.5.
        for (int i = 0; i < 20; i++)
        {
            monster.TryMove();
            Wait(0.1f);
        }
        Wait(20f);
        Assert.Equal(3, Field<int>(monster, "spawnPosIndex"));
        Assert.InRange(monster.transform.position.z, 2.5f, 3.5f);
    }
}
