/*
 * Holds the level economy formulas behind a lazily created singleton. Prices grow with the level
 * number n as (2.8 + 1.4(n-1)) times the square root of 1 + n/12. __GetResult draws a random buyer
 * tier from UIManager progress and video count, then scales the level's price by a tier-specific
 * random factor. __ExpectedRevenue folds fixed buyer and seller weights into an average gain per
 * level, which feeds the tile count and the unlock cost.
 */
using System;
using UnityEngine;

namespace braneLia
{
    public class NumericalValue
    {
        private static NumericalValue instance;

        public int GetTileNum(int guan)
        {
            return __GetTileNum(guan);
        }

        public BuyerDate GetResult()
        {
            return __GetResult();
        }

        public int GetPerfectResult()
        {
            return __GetPerfectResult();
        }

        public int GetCustoms(int guan)
        {
            return __GetCustoms(guan);
        }

        public int GetUnlockCustoms(int Customs)
        {
            return __GetUnlockCustoms(Customs);
        }

        public int GetFurniture()
        {
            return __GetFurniture();
        }
        // ------------------------------------------------------------

        private int __GetTileNum(int guan)
        {
            // Expected revenue times 50, truncated. Level 1 gives about 2.66 × 50, so 133.
            return (int) (__ExpectedRevenue(guan) * 50);
        }

        private BuyerDate __GetResult()
        {
            double buyerPrice = 0; //买家价
            int buyerIndex = 0;

            var p3 = 0.6f;
            var p2 = 0.3f;
            var p1 = +0.1f;

            // Tier weights are 0.1, 0.3 and 0.6 for tiers 1 to 3. Progress in [0.9, 0.95) adds
            // 0.05 to tier 1 and progress in [0.95, 0.99) adds 0.1, while progress from 0.99 up
            // adds nothing. Each TileSeeVedio count adds a further 0.1.
            var currCJ = UIManager.Instance.GameProgress;

            if (currCJ >= 0.9f && currCJ < 0.95f)
            {
                p1 += 0.05f;
            }
            else if (currCJ >= 0.95f && currCJ < 0.99f)
            {
                p1 += 0.1f;
            }

            p1 += UIManager.Instance.TileSeeVedio * 0.1f;

            // Thresholds are cumulative, so a raised tier-1 weight eats into tier 3. Progress 0.96
            // with one video gives p1 0.3: tier 1 below 0.3, tier 2 below 0.6, tier 3 otherwise. A
            // draw not below the total leaves index 0 and money 0.
            var dds = UnityEngine.Random.Range(0, 1f);
            if (dds < p1)
            {
                buyerIndex = 1;
                buyerPrice = __FinalPrice(UnityEngine.Random.Range(1, 1.1f));
            }
            else if (dds < p1 + p2)
            {
                buyerIndex = 2;
                buyerPrice = __FinalPrice(UnityEngine.Random.Range(0.8f, 1));
            }
            else if (dds < p1 + p2 + p3)
            {
                buyerIndex = 3;
                buyerPrice = __FinalPrice(UnityEngine.Random.Range(0.7f, 0.8f));
            }

            return new BuyerDate() {ResultMoney = (int) buyerPrice, BuyerIndex = buyerIndex};
        }

        private int __GetPerfectResult()
        {
            // 1.2 times the full price. At level 1 with no furniture addition this is about 4406 ×
            // 1.2, so 5287.
            return (int) __FinalPrice(1.2f);
        }

        private double __FinalPrice(float Num)
        {
            // The theoretical price is in thousands, while the furniture addition is added
            // unscaled. Level 1 gives about 4.406 × 1000 = 4406 before the multiplier.
            return (__TheoreticalPrice() * 1000 + __Promote()) * Num;
        }

        private double __Promote()
        {
            return UIManager.Instance.FurnitureAddition;
        }

        private double __TheoreticalPrice()
        {
            var cur = MainManager.Instance.GetCurLevel();
            return (2.8f + 1.4f * (cur - 1)) * Math.Pow(1 + (float) cur / 12, 0.5) * 1.1f + 1.2f;
        }

        private double __NormalRevenue()
        {
            var p1 = 0.1f; //几率
            var p2 = 0.3f; //几率
            var p3 = 0.6f; //几率

            // 0.075 + 0.27 + 0.63 = 0.975.
            return (0.75 * p1) + (0.9 * p2) + (1.05 * p3);
        }

        private double __ExpectedRevenue(int index)
        {
            int num = index; //关卡数

            //买方概率
            var p15 = 0.3f;
            var p2 = 0.4f;
            var p3 = 0.3f;

            //卖方概率
            var p1 = 1f;
            var p10 = 0.7f;
            var p05 = 0.1f;
            var p0 = 0.1f;
            var p5 = 0.1f;
            //理论价格
            double origin = (2.8f + 1.4f * (num - 1)) * Math.Pow(1 + (float) num / 12, 0.5);
            //出价折扣上/下限
            double Reduction = (0.14f + 0.2f * (num - 1)) * 1.2f - (0.14f + 0.2f * (num - 1));
            // Reduction equals 0.2 × b, and Reduction25 × 1.5 - Reduction25 equals b, where b =
            // 0.14 + 0.2(n-1).
            double Reduction25 = (0.14f + 0.2f * (num - 1)) * 2;
            //正常收益
            double normal = 0.75f * p15 + 0.9f * p2 + 1.05f * p3;

            // With normal = 0.9 the discounted buyer weights sum to 0.93. The seller weights fold
            // into 0.7 + 3 × 0.1 = 1.0 and 0.1 + 3 × 0.1 = 0.4, so the result is (0.93A - origin)
            // + 0.4(1.2A - origin), where A is origin × 1.2 + 1.2 + 0.6b. At level 1, origin is
            // about 2.914, A about 4.781 and the result about 2.66.
            return (((origin * 1.2f + 1.2f + Reduction + origin * 1.2f + 1.2f + (Reduction25 * 1.5 - Reduction25)) / 2) * (0.75 * (p15 - ((p1 - normal))) + 0.9f * p2 + 1.05f * (p3 + (p1 - normal))) -
                    origin) *
                p10 +
                (((origin * 1.2f + 1.2f + Reduction + origin * 1.2f + 1.2f + (Reduction25 * 1.5 - Reduction25)) / 2) * (0.75 * (p15 - ((p1 - normal))) + 0.9f * p2 + 1.05f * (p3 + (p1 - normal))) -
                 origin) *
                3 * p05 + ((((origin * 1.2f + 1.2f + Reduction + origin * 1.2f + 1.2f + (Reduction25 * 1.5 - Reduction25)) / 2) * 1.2f) - origin) * p0 +
                ((((origin * 1.2f + 1.2f + Reduction + origin * 1.2f + 1.2f + (Reduction25 * 1.5 - Reduction25)) / 2) * 1.2f) - origin) * 3 * p5;
        }

        private int __GetCustoms(int guan)
        {
            // The base price in plain units, truncated. Level 1 gives 2914.
            return (int) ((2800f + 1400f * (guan - 1)) * Math.Pow(1 + (float) guan / 12, 0.5));
        }

        private int __GetUnlockCustoms(int Customs)
        {
            double result = 0;
            // Sums expected revenue over six consecutive levels starting at 1 + 6 × Customs, so 0
            // covers levels 1 to 6. The sum is then raised by 1.2 and converted to thousands.
            var i = 1 + Customs * 6;
            for (var j = i; j <= i + 5; j++)
            {
                result += __ExpectedRevenue(j);
            }
            result *= 1.2f;
            return (int) (result * 1000);
        }

        private int __GetFurniture()
        {
            // Level 1 gives 140 and level 3 gives 540.
            return 140 + 200 * (MainManager.Instance.GetCurLevel() - 1);
        }

        //单例实现
        private NumericalValue()
        {
        }

        public static NumericalValue Instance
        {
            get
            {
                // Created on first access. The private constructor leaves Instance as the only way
                // to obtain one.
                if (instance == null)
                {
                    instance = new NumericalValue();
                }

                return instance;
            }
        }
    }
}
