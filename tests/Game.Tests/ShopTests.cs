/*
 * Drives the shop through the command runner and checks the live MainData.role directly. Areas
 * covered are buying and seeing items in the treasury, per-item daily limits, the fallback to the
 * free-diamond shop, ad rewards and paid diamond packs. Each test starts at the menu and sets rmb
 * on the role before buying, so costs are checked against a known balance.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class ShopTests : Play
    {
        /// <summary>
        /// Opens the shop from the menu, selects the given cell and opens its buy dialog, returning
        /// the text that Do gives back.
        /// </summary>
        static string Pick(int cell) => Do("call UILogin.MainSelect 5", "wait 1", "click UIShop(Clone)/cell" + cell, "call UIShop.OnSelectItem");

        /// <summary>
        /// Repeats the buy command the given number of times in one Do call; Buy(3) sends it three
        /// times.
        /// </summary>
        static string Buy(int times) => Do(Enumerable.Repeat("call ProductBuyUI.buy", times).ToArray());

        [Fact]
        public void BoughtItemsShowInTreasuryWithDetails()
        {
            ToMenu();
            MainData.role.rmb = 100;
            Pick(0);
            Buy(1);
            Do("call ProductBuyUI.close", "click UIShop(Clone)/cell1", "call UIShop.OnSelectItem");
            Buy(1);
            // Cells 0 and 1 together cost 50 of the 100 diamonds, and the shop label shows what is
            // left.
            Assert.Contains("lrmb \"50\"", Do("show UIShop(Clone)"));
            ToMenu();
            Assert.Equal(50, MainData.role.rmb);
            var treasury = Do("call UILogin.MainSelect 1", "call UIGuoKu.Daoju", "show UIGuoKu(Clone)/mroot_Daoju");
            // The count of split pieces minus one is the number of numTx "1" entries: two items,
            // each held once.
            Assert.Equal(2, treasury.Split("numTx \"1\"").Length - 1);
            var detail = Do("call DaoJu_Item.ShowDetail", "show DaoJuDetail(Clone)");
            Assert.Contains(MainData.allSeeds.items[1].name, detail);
            // The localized owned label is followed directly by the count 1.
            Assert.Contains(Lng.GetText("已拥有：") + 1, detail);
        }

        [Theory]
        [InlineData(9, 10, "limitMatchDay")]
        [InlineData(10, 11, "limitEndlessDay")]
        [InlineData(11, 12, "limitFengyuDay")]
        public void DailyLimitRefusesMoreUntilNextDay(int cell, int item, string dayKey)
        {
            ToMenu();
            MainData.role.rmb = 1000;
            // Limit and price come from the seed data, so the checks hold for any values. For
            // example, a limit of 3 at price 20 leaves 1000 - 60 = 940.
            var sd = MainData.allSeeds.items[item];
            Pick(cell);
            Buy(sd.limit);
            var dialog = Do("show ProductBuyUI(Clone)");
            // With the limit used, the dialog shows zero buys left and no buyBt.
            Assert.Contains(string.Format(Lng.GetText("今日可购买{0}次"), 0), dialog);
            Assert.DoesNotContain("buyBt", dialog);
            Assert.Equal(sd.limit, MainData.role.items[item]);
            Assert.Equal(1000 - sd.limit * sd.price, MainData.role.rmb);
            // Setting the day key to 0 makes the reopened dialog treat today as a new day,
            // offering the full limit again.
            MainData.role.dataGather[dayKey] = 0;
            dialog = Do("call ProductBuyUI.close", "call UIShop.OnSelectItem", "show ProductBuyUI(Clone)");
            Assert.Contains(string.Format(Lng.GetText("今日可购买{0}次"), sd.limit), dialog);
            Assert.Contains("buyBt", dialog);
        }

        [Fact]
        public void TooFewDiamondsLeadToFreeDiamondShop()
        {
            ToMenu();
            MainData.role.rmb = 10;
            Pick(0);
            // The prompt may come back from Buy itself or sit on TOPLayer, so both texts are
            // searched.
            Assert.Contains(Lng.GetText("钻石不足，是否免费获取钻石？"), Buy(1) + Do("show TOPLayer"));
            Assert.Contains("UIADShop(Clone)", Do("call UIPopDialog.BtnOK", "show"));
            // The refused buy changes neither rmb nor the items.
            Assert.Equal(10, MainData.role.rmb);
            Assert.False(MainData.role.items.ContainsKey(1));
        }

        [Fact]
        public void AdRewardRisesWithCountUpToTenADay()
        {
            ToMenu();
            Do("call UILogin.MainSelect 5", "wait 1", "call UIShop.ShowADShop", "wait 0.1");
            // Eleven video views starting from 0 diamonds. The gain rises 100, 150, then 200 for
            // eight views, and the eleventh pays 0, for 100 + 150 + 8 × 200 = 1850.
            var got = Enumerable.Range(0, 11).Select(i =>
            {
                int before = MainData.role.rmb;
                Do("call UIADShop.ADVideo", "call UIPopDialog.BtnOK");
                return MainData.role.rmb - before;
            }).ToArray();
            Assert.Equal(new[] { 100, 150, 200, 200, 200, 200, 200, 200, 200, 200, 0 }, got);
            Assert.Contains(Lng.GetText("今日剩余次数") + "：0", Do("show UIADShop(Clone)"));
            // ADStatic still pays 50 after the ten video views are used.
            Do("call UIADShop.ADStatic", "call UIPopDialog.BtnOK");
            Assert.Equal(1850 + 50, MainData.role.rmb);
            // adIntTick set to yesterday restores ten views, and the first pays 100 again: 1900 +
            // 100.
            MainData.role.adIntTick = GameUtil.SystemDay() - 1;
            Assert.Contains("sCount \"" + Lng.GetText("今日剩余次数") + "：10\"", Do("call UIADShop.CloseUI", "call UIShop.ShowADShop", "wait 0.1", "show UIADShop(Clone)"));
            Do("call UIADShop.ADVideo");
            Assert.Equal(1900 + 100, MainData.role.rmb);
        }

        [Fact]
        public void DiamondPackUnpaidUnlessTestPays()
        {
            ToMenu();
            Assert.Equal(0, MainData.role.rmb);
            Do("call UILogin.MainSelect 5", "wait 1", "call UIShop.ShowADShop", "wait 0.1");
            // With SDK.payTestAnswerPaid false, BtnBuy 6 fails and rmb stays 0. With it true,
            // BtnBuy 30 succeeds and adds 4000.
            Assert.Contains(Lng.GetText("购买失败"), Do("call UIADShop.BtnBuy 6", "show TOPLayer"));
            Assert.Equal(0, MainData.role.rmb);
            SDK.payTestAnswerPaid = true;
            try { Assert.Contains(Lng.GetText("购买成功"), Do("call UIPopDialog.BtnOK", "call UIADShop.BtnBuy 30", "show TOPLayer")); }
            finally { SDK.payTestAnswerPaid = false; }
            Assert.Equal(4000, MainData.role.rmb);
        }
    }
}
