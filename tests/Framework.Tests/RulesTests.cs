/*
 * Checks several framework pieces on their own: the expression evaluator with functions registered
 * by name, the channel, phase and id that handler attributes carry (read by reflection), a game
 * timer run through the player loop, map position and coordinate conversion, and the LRU-K dialog
 * cache. The registries and settings involved are static (ProtoExpression functions,
 * GameTimerManager end delegates, MapTool sizes). Each test therefore registers or sets what it
 * reads before it evaluates or asserts anything.
 */
using System;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using Xunit;

namespace Framework.Tests
{
    public class RulesTests
    {
        [Fact]
        public void ExpressionsCallRegisteredFunctionsWithTheirArgumentsAndStopAtTheFirstFalse()
        {
            // Each TestRecord call adds one entry of "value:TypeName" pairs joined by "|". The
            // test can then check how many times it ran and how each argument was typed by the
            // parser.
            List<string> calls = new List<string>();
            ProtoExpression.RegisterFunction("TestRecord", true, (args) =>
            {
                calls.Add(string.Join("|", Array.ConvertAll(args, a => a + ":" + a.GetType().Name)));
                return true;
            });
            ProtoExpression.RegisterFunction("TestFalse", true, (args) => false);

            Assert.Equal(true, ProtoExpression.ExecuteExpression("TestRecord(12,'a b',x,1.5)"));
            // Traced: 12 becomes Int32, the quoted 'a b' keeps its space as a String, the bare x
            // stays a String, and 1.5 becomes a Single rather than a Double.
            Assert.Equal("12:Int32|a b:String|x:String|1.5:Single", calls[0]);

            // TestFalse returns false first, so the right side of && is never evaluated and calls
            // still holds only the one entry from the first expression.
            Assert.Equal(false, ProtoExpression.ExecuteExpression("TestFalse()&&TestRecord(1)"));
            Assert.Single(calls);
            // Three more calls happen here: the left TestRecord(), the inner TestRecord()
            // evaluated as an argument, then the TestRecord that receives its result. That takes
            // the count from 1 to 4.
            Assert.Equal(true, ProtoExpression.ExecuteExpression("TestRecord()&&TestRecord(TestRecord())"));
            Assert.Equal(4, calls.Count);
        }

        [Fact]
        public void ExpressionErrorsAreReported()
        {
            // An unregistered function name throws InvalidOperationException, while an unclosed
            // parenthesis throws FormatException.
            Assert.Throws<InvalidOperationException>(() => ProtoExpression.ExecuteExpression("NoSuchFunction()"));
            Assert.Throws<FormatException>(() => ProtoExpression.ExecuteExpression("Broken(1"));
            // One argument against two expected names throws. A null argument array with no
            // expected names passes without throwing.
            Assert.Throws<ArgumentException>(() => ProtoExpression.CheckArgCount("Two", new object[] { 1 }, "a", "b"));
            ProtoExpression.CheckArgCount("None", null);
        }

        [Fact]
        public void EveryHandlerAttributeSpellingGivesChannelPhaseAndId()
        {
            // The expected attribute values are channel 0, phase 1 and id 169 for the month card
            // handler.
            NetAttribute plain = Handler(typeof(ViewMonthCardInfoLogic), "GetMonthInfoHandlerDoEvent");
            Assert.Equal(new[] { 0, 1, 169 }, new[] { plain.channel, plain.phase, plain.id });

            NetAttribute friend = Handler(typeof(FriendBase), "ReadFriends");
            Assert.Equal(new[] { (int)NetProtoGroup.GameC2S, 1, (int)ENetworkMessage.FRIEND }, new[] { friend.channel, friend.phase, friend.id });
        }

        /// <summary>
        /// Looks up a static method, public or not, by name with exactly no parameters, so
        /// overloads that take arguments are skipped. GetCustomAttribute gives null when the method
        /// has no NetAttribute, and the test then fails on the null.
        /// </summary>
        static NetAttribute Handler(Type type, string method)
        {
            // the method of that name with no parameter: the phase that updates the screens
            System.Reflection.MethodInfo m = type.GetMethod(method, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return (NetAttribute)Attribute.GetCustomAttribute(m, typeof(NetAttribute));
        }

        [Fact]
        public void ATimerThatRunsOutEndsOnce()
        {
            // The timer starts with now equal to start and a last of 1. Three seconds of player
            // loop are then run, and the end delegate registered under "TestTimer" must have fired
            // exactly once.
            TestGame.Boot();
            int ended = 0;
            GameTimerManager.AddEndDelegateFunc("TestTimer", (timer) => ended++);
            BuildingTimer buildingTimer = new BuildingTimer();
            buildingTimer.type = "TEST";
            buildingTimer.start = buildingTimer.now = 100;
            buildingTimer.last = 1;

            GameTimer gameTimer = GameTimerManager.Add("test", buildingTimer, "TestTimer");
            PlayerLoopRunner.RunSeconds(3f);

            Assert.Equal(1, ended);
            Assert.True(buildingTimer.isEnd);
            // After ending, the timer is unlinked from its BuildingTimer and marked as ended.
            Assert.Null(buildingTimer.linkTimer);
        }

        [Fact]
        public void MapPositionsAndCoordinatesRoundTripOnANonSquareMap()
        {
            // The width and height differ, so swapping x and y in either conversion would break
            // the round trip.
            MapTool.worldMapCalcWidth = 600;
            MapTool.worldMapCalcHeight = 300;

            int position = MapTool.Coordinate2Position(new Vector2(17, 250));
            // Traced: 17 + 250 * 600 = 150017, with the row computed from the width rather than
            // the height.
            Assert.Equal(17 + 250 * 600, position);
            Assert.Equal(new Vector2(17, 250), MapTool.Position2Coordinate(position));
            Assert.Equal(new Vector2(17, 250), MapTool.GetKey(MapTool.MakeKey(17, 250)));
        }

        [Fact]
        public void TheDialogCacheKeepsWhatIsUsedTwiceAndDropsTheOldest()
        {
            List<string> dropped = new List<string>();
            // OnNodeRemove records each evicted value in order, so the assertions can check both
            // which values went and when.
            LRU_K<string> cache = new LRU_K<string>(2, 1, 2);
            cache.OnNodeRemove += dropped.Add;

            cache.Push("a");
            cache.Push("b");
            cache.Push("a");      // second use: into the cache part
            cache.Push("c");
            cache.Push("d");      // history full: "b" goes
            Assert.Equal(new[] { "b" }, dropped.ToArray());
            cache.Push("c");      // second use: the cache part is full, "a" goes
            Assert.Equal(new[] { "b", "a" }, dropped.ToArray());
            // Two pushes repeated a value that had already been pushed ("a" on the third push, "c"
            // on the sixth), and hitCount must count exactly those two.
            Assert.Equal(2, cache.hitCount);
        }
    }
}
