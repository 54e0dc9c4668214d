    using System.Collections.Generic;

    namespace BX_struct_space
    {
        /// <summary>
        /// 曲线的类型，名字与class_CurveName一致：Trig0、Light0、TG0
        /// </summary>
        public enum eCurveMode
        {
            Trig,
            Light,
            TG
        }

        /// <summary>
        /// 运行模式，None、Led、Camera必须为0、1、2（联动方式下的校验和加的是枚举值）
        /// RM_fix、RM_float是从Flash读回的模式
        /// </summary>
        public enum eRunMode
        {
            None = 0,
            Led = 1,
            Camera = 2,
            RM_fix,
            RM_float
        }

        /// <summary>
        /// 触发模式，沿触发、电平触发用于设置，TM_soft、TM_hard是读回的模式
        /// </summary>
        public enum eTriggerMode
        {
            沿触发,
            电平触发,
            TM_soft,
            TM_hard
        }

        /// <summary>
        /// 触发极性，正逻辑、负逻辑用于设置，UP、DOWN是读回的极性
        /// </summary>
        public enum EPloarMode
        {
            正逻辑,
            负逻辑,
            UP,
            DOWN
        }

        /// <summary>
        /// 设备类型：单路每个计数0.1，双路每个计数0.5
        /// </summary>
        public enum eDeviceType
        {
            EDEVICETYPE_SINGLE,
            EDEVICETYPE_DUAL
        }

        /// <summary>
        /// 一个脉冲
        /// </summary>
        public struct _stuPulse
        {
            /// <summary>
            /// 延时
            /// </summary>
            public double nDelay;

            /// <summary>
            /// 脉宽
            /// </summary>
            public double nWidth;

            /// <summary>
            /// 组数
            /// </summary>
            public int nGroup;

            /// <summary>
            /// 显示Delay
            /// </summary>
            public double nDelay_show;

            /// <summary>
            /// 显示Width
            /// </summary>
            public double nWidth_show;
        }

        /// <summary>
        /// 一条脉冲曲线，名字如Trig0、Light1、TG2
        /// </summary>
        public struct _stuPulseCurve
        {
            public string strName;

            public List<_stuPulse> list_stuPulse;

            /// <summary>
            /// The argument is ignored; it only makes the list non-null.
            /// </summary>
            public _stuPulseCurve(int i)
            {
                strName = "";
                list_stuPulse = new List<_stuPulse>();
            }
        }

        /// <summary>
        /// 普通返回消息：收到的16进制字符串和解析结果（OK-M、Error-M...）
        /// </summary>
        public delegate void delegateRecvInfo1(string strRecv, string strResult);

        /// <summary>
        /// 读取亮度的返回消息
        /// </summary>
        public delegate void DelegateRecvLight(string strRecv, string strResult);

        /// <summary>
        /// 读取系统参数的返回消息
        /// </summary>
        public delegate void DelegateRecvSystemParm(string strRecv, string strResult);
    }
