    /*
     * Defines the value types that describe curve pulses, channels and light-trigger pulses, plus
     * fixed tables of channel names. _stuCurve sorts by position and offers two equality tests of
     * different strictness, while _stuChannelInfo identifies a channel by mode and number.
     * _stuUserctrlInfo pairs one channel with its list of class_TTL pulses, and _stuExport carries
     * a channel list with its modes. Both need their int constructor to get non-null lists.
     * class_TTL and _stuExport provide copy methods, and _stuExport's builds new lists.
     */
    using System;
    using System.Collections.Generic;

    using System.Text;
    using BX_struct_space;
    namespace MultDigltal_Dll_Space
    {

        /// <summary>
        /// 曲线信息，按位置排序
        /// </summary>
        public struct _stuCurve : IComparable<_stuCurve>
        {
            /// <summary>
            /// 曲线的类型
            /// </summary>
            public eCurveMode eurveMode;
            /// <summary>
            /// 通道
            /// </summary>
            public int nChNum;

            /// <summary>
            /// 该次曲线的位置
            /// </summary>
            public double nPos;

            /// <summary>
            /// 该次曲线的脉宽
            /// </summary>
            public double nPosDelt;

            /// <summary>
            /// 小于0表示该次的时间窗口没有启动
            /// </summary>
            public int nFlag;

            /// <summary>
            /// 脉冲说明\故障类型
            /// </summary>
            public string strFlag;

            /// <summary>
            /// 联动组的序号 比如0 1 2 3 联动组0 联动组1....
            /// </summary>
            public int nLianDongGroupIndex;

            /// <summary>
            /// 自定义的相等判断
            /// </summary>
            /// <param name="left"></param>
            /// <returns></returns>
            public bool MyEqual(_stuCurve left)
            {
                // Matches on channel and mode only, so two pulses at different positions on the
                // same curve count as equal.
                if (left.nChNum == this.nChNum && left.eurveMode == this.eurveMode)
                {
                    
                    return true;
                }

                return false;
            }


            public static bool operator ==(_stuCurve left, _stuCurve right)
            {
                // Stricter than MyEqual: the position must also match, by exact double comparison.
                // Width, flag and group are still ignored.
                if (left.nChNum == right.nChNum && left.eurveMode == right.eurveMode && left.nPos == right.nPos)
                {
                    return true;
                }
                return false;

            }
            public static bool operator !=(_stuCurve left, _stuCurve right)
            {
                return !(left == right);

            }
            #region 开始增加的函数

            public int CompareTo(_stuCurve d)
            {
                // Orders by nPos alone, so List.Sort arranges curves by position, and equal
                // positions compare as 0 whatever the channel.
                return this.nPos.CompareTo(d.nPos);
            }
            /// <summary>
            /// Example: channel 3 with nFlag 1 gives the mode's enum name followed by "3_1".
            /// </summary>
            public string Name()
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(this.eurveMode.ToString());
                sb.Append(this.nChNum);
                sb.Append("_");
                sb.Append(this.nFlag);
                return sb.ToString();
            }



            #endregion 开始增加的函数


        }





        /// <summary>
        /// 感光或触发光  可以运行的情况
        /// </summary>
        public struct _stuUserctrlInfo
        {

            public _stuChannelInfo stuChannelInfo;

            public List<class_TTL> list_TTL_Light;

            public bool bAddNewDefault;
            /// <summary>
            /// A struct made with new _stuUserctrlInfo() or default leaves list_TTL_Light null, so
            /// use this constructor to get an empty list.
            /// </summary>
            public _stuUserctrlInfo(int i)
            {
                stuChannelInfo = new _stuChannelInfo();
                list_TTL_Light = new List<class_TTL>();
                bAddNewDefault = false;
            }
        }


        /// <summary>
        /// 感光触发一次光使用
        /// </summary>
        public struct class_TTL
        {
            /// <summary>
            /// 相位 相对于打印的时间 刻度为0.4us
            /// </summary>
            public double nPos;

            /// <summary>
            /// 脉宽   100=40us,  刻度为0.4us
            /// </summary>
            public double nPulseWidth;

            /// <summary>
            /// 联动组的序号 比如0 1 2 3 联动组0 联动组1....
            /// </summary>
            public int nLianDongGroupIndex;

            /// <summary>
            /// 说明\故障
            /// </summary>
            public string strFlag;

            public class_TTL MyCopyTo()
            {
                // Copies each field one at a time. strFlag refers to the same string instance,
                // which cannot change.
                class_TTL stu = new class_TTL();
                try
                {
                    stu.nPos = this.nPos;
                    stu.nPulseWidth = this.nPulseWidth;
                    stu.nLianDongGroupIndex = this.nLianDongGroupIndex;
                    stu.strFlag = this.strFlag;
                }
                catch (Exception e)
                {

                }
                return stu;
            }


        }


        /// <summary>
        /// 曲线或者光标包含字母数字，比如
        /// </summary>
        public struct _stuChannelInfo
        {
            /// <summary>
            /// 曲线模式  是脉冲图 还是 电流图
            /// </summary>
            public eCurveMode eurveMode;

            /// <summary>
            /// 通道
            /// </summary>
            public int nChNum;


            /// <summary>
            /// 联动组的序号 比如0 1 2 3 联动组0 联动组1....
            /// </summary>
            public int nLianDongGroupIndex;

            public bool MyEqual(_stuChannelInfo left)
            {
                // Ignores nLianDongGroupIndex, so the same channel in two groups still matches.
                if (left.nChNum == this.nChNum && left.eurveMode == this.eurveMode)
                {
                    return true;
                }


                return false;
            }

            public string MyToString()
            {
                // Example: channel 5 gives the mode's enum name followed by "5", the same prefix
                // that _stuCurve.Name builds.
                string strTemp = string.Format("{0}{1}",this.eurveMode.ToString(),this.nChNum);
                return strTemp;
            }

        }

        /// <summary>
        /// 拖动一个通道感光触发，其他通道增加感光触发，复制一组脉冲及其所有属性
        /// </summary>
        public struct _stuExport
        {


            public int nPosDelt;
            public List<int> list_nCh;

            /// <summary>
            /// 在Move中  用于2组脉冲判断
            /// </summary>
            public List<eCurveMode> list_eCurveMode;

            public string strFlag;

            /// <summary>
            /// Use this constructor rather than new _stuExport() to start with empty lists and an
            /// empty strFlag.
            /// </summary>
            public _stuExport(int i)
            {
                nPosDelt = 0;

                list_nCh = new List<int>();
                list_eCurveMode = new List<eCurveMode>();
                strFlag = "";

            }

            public _stuExport CopyTo()
            {
                // The lists are rebuilt element by element, so editing the copy's lists leaves the
                // source untouched.
                _stuExport stu = new _stuExport();
                try
                {
                    stu.nPosDelt = this.nPosDelt;
                    stu.list_nCh = new List<int>();
                    stu.list_eCurveMode = new List<eCurveMode>();

                    stu.strFlag = this.strFlag;
                    // Modes are copied only when the channel list is non-empty. Otherwise the copy
                    // gets two empty lists even if the source has modes.
                    if (this.list_nCh != null && this.list_nCh.Count > 0)
                    {
                        for (int i = 0; i < this.list_nCh.Count; i++)
                        {
                            int p = this.list_nCh[i];
                            stu.list_nCh.Add(p);
                        }
                        // The mode list is copied in full whatever the channel count, so the two
                        // lists may differ in length.
                        for (int i = 0; i < this.list_eCurveMode.Count; i++)
                        {
                            stu.list_eCurveMode.Add(this.list_eCurveMode[i]);
                        }

                    }

                }
                catch (Exception e)
                {

                }
                return stu;
            }

        }



        /// <summary>
        /// Static name tables indexed by channel number: 8 Trig names for 0–7, and 16 names each
        /// for Light and TG covering 0–15. An index past the end throws.
        /// </summary>
        public class class_CurveName
        {
            public class_CurveName()
            { }

            #region 名字 -TreeView使用
            /// <summary>
            /// Trig -0到7
            /// </summary>
            public static string[] strnameTrig = new string[] { "Trig0", "Trig1", "Trig2", "Trig3", "Trig4", "Trig5", "Trig6", "Trig7" };

            /// <summary>
            /// 感光0到15
            /// </summary>
            public static string[] strnamesL = new string[] { "Light0", "Light1", "Light2", "Light3", "Light4", "Light5", "Light6", "Light7", "Light8",
                "Light9","Light10","Light11","Light12","Light13","Light14","Light15"};


            /// <summary>
            /// 16个通道的名字,本页用的代号
            /// </summary>
            public static string[] strnamesT = new string[] { "TG0", "TG1", "TG2", "TG3", "TG4", "TG5", "TG6", "TG7", "TG8", "TG9",
                "TG10", "TG11","TG12","TG13","TG14","TG15"};
            #endregion 名字 -TreeView使用


        }


    }
