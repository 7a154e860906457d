/*
 * Holds the PT measurement state of the SP710 factory view model as public properties:
 * ReactiveCommand slots, plus ushort, float, string and bool values. Each property follows one
 * pattern. The getter returns a private backing field. The setter returns early, storing and
 * raising nothing, when the new value equals the stored one; otherwise it stores the value and
 * then calls RaisePropertyChanged with a lambda that names the property. No command is created
 * here, so each command slot stays null until something assigns it. No setter reads or changes
 * another member, so this part imposes no order of calls.
 */
using ReactiveUI;
using System;

namespace torsaTix.PC.ViewModels
{
    /// <summary>
    /// SP710厂测页面
    /// </summary>
    partial class SP710FactoryViewModel
    {
        #region 声明命令
        /// <summary>
        /// PT测量高级校准数据获取按钮
        /// </summary>
        private ReactiveCommand adv_cal_Read_Command;
        /// <summary>
        /// The command slot is settable, so a command can be replaced at run time. Until the first
        /// assignment the field holds null, and the getter returns that null.
        /// </summary>
        public ReactiveCommand PtsaAdvCalReadCommand
        {
            get { return adv_cal_Read_Command; }
            set
            {
                // The static object.Equals counts two nulls as equal and otherwise defers to the
                // instance's Equals. Assigning the same instance again therefore raises nothing,
                // while assigning a different instance or null stores it and notifies.
                if (Equals(adv_cal_Read_Command, value))
                    return;
                // The field is stored before the notification, so any listener that reacts by
                // calling the getter gets the new command rather than the old one.
                adv_cal_Read_Command = value;
                // The lambda refers to the property itself rather than a string, so a rename of
                // PtsaAdvCalReadCommand is checked by the compiler at this call.
                RaisePropertyChanged(() => PtsaAdvCalReadCommand);
            }
        }

        /// <summary>
        /// PT测量高级校准，计算并拟合数据
        /// </summary>
        private ReactiveCommand adv_cal_Caculate_Command;
        /// <summary>
        /// Backed by adv_cal_Caculate_Command. Replacing this slot changes only this field and
        /// raises only the PtsaAdvCaculateCommand name.
        /// </summary>
        public ReactiveCommand PtsaAdvCaculateCommand
        {
            get { return adv_cal_Caculate_Command; }
            set
            {
                if (Equals(adv_cal_Caculate_Command, value))
                    return;
                adv_cal_Caculate_Command = value;
                RaisePropertyChanged(() => PtsaAdvCaculateCommand);
            }
        }

        /// <summary>
        /// PT测量高级校准，计算并拟合数据
        /// </summary>
        private ReactiveCommand adv_cal_Caculate_new_Command;
        /// <summary>
        /// Shares its summary text with PtsaAdvCaculateCommand above, yet it is a separate field,
        /// adv_cal_Caculate_new_Command. Assigning one of the two never changes the other, and each
        /// notifies under its own name only.
        /// </summary>
        public ReactiveCommand PtsaAdvCaculateNewCommand
        {
            get { return adv_cal_Caculate_new_Command; }
            set
            {
                if (Equals(adv_cal_Caculate_new_Command, value))
                    return;
                adv_cal_Caculate_new_Command = value;
                RaisePropertyChanged(() => PtsaAdvCaculateNewCommand);
            }
        }

        /// <summary>
        /// PT测量高级校准写入按钮
        /// </summary>
        private ReactiveCommand adv_cal_Write_Command;
        /// <summary>
        /// Holds the write command on its own. Nothing in this file ties it to PtsaAdvWriteEnable,
        /// so changing the flag does not replace or alter this command.
        /// </summary>
        public ReactiveCommand PtsaAdvCalWriteCommand
        {
            get { return adv_cal_Write_Command; }
            set
            {
                if (Equals(adv_cal_Write_Command, value))
                    return;
                adv_cal_Write_Command = value;
                RaisePropertyChanged(() => PtsaAdvCalWriteCommand);
            }
        }

        /// <summary>
        /// PT测量读取重复测量结果命令
        /// </summary>
        private ReactiveCommand reread_Command;
        /// <summary>
        /// The read and show slots for the repeated results, reread_Command and showreread_Command,
        /// are independent. Setting either one leaves the other and PtsaRereadNum unchanged.
        /// </summary>
        public ReactiveCommand PtsaRereadCommand
        {
            get { return reread_Command; }
            set
            {
                if (Equals(reread_Command, value))
                    return;
                reread_Command = value;
                RaisePropertyChanged(() => PtsaRereadCommand);
            }
        }

        /// <summary>
        /// PT测量显示重复测量结果数据命令
        /// </summary>
        private ReactiveCommand showreread_Command;
        /// <summary>
        /// Like the other command setters, assigning null here when the slot already holds null
        /// returns early with no notification.
        /// </summary>
        public ReactiveCommand PtsaShowRereadValueCommand
        {
            get { return showreread_Command; }
            set
            {
                if (Equals(showreread_Command, value))
                    return;
                showreread_Command = value;
                RaisePropertyChanged(() => PtsaShowRereadValueCommand);
            }
        }

        /// <summary>
        /// PT测量参数读取命令
        /// </summary>
        private ReactiveCommand ptsa2_read_Command;
        /// <summary>
        /// Ptsa2ReadCommand and Ptsa2WriteCommand are kept in two fields. Swapping the read command
        /// does not reset or replace the write command.
        /// </summary>
        public ReactiveCommand Ptsa2ReadCommand
        {
            get { return ptsa2_read_Command; }
            set
            {
                if (Equals(ptsa2_read_Command, value))
                    return;
                ptsa2_read_Command = value;
                RaisePropertyChanged(() => Ptsa2ReadCommand);
            }
        }

        /// <summary>
        /// PT测量参数写入命令
        /// </summary>
        private ReactiveCommand ptsa2_write_Command;
        public ReactiveCommand Ptsa2WriteCommand
        {
            get { return ptsa2_write_Command; }
            set
            {
                if (Equals(ptsa2_write_Command, value))
                    return;
                ptsa2_write_Command = value;
                RaisePropertyChanged(() => Ptsa2WriteCommand);
            }
        }

        #endregion

        #region 声明属性
        /// <summary>
        /// 输入测试次数
        /// </summary>
        private ushort adv_cal_num;
        /// <summary>
        /// As a ushort the count holds 0 to 65535. The field starts at 0, so assigning 0 before any
        /// other value returns early and raises no notification.
        /// </summary>
        public ushort PtsaAdvCalNum
        {
            get => adv_cal_num;
            set
            {
                if (adv_cal_num == value)
                    return;
                adv_cal_num = value;
                RaisePropertyChanged(() => this.PtsaAdvCalNum);
            }
        }

        /// <summary>
        /// 写入按钮使能
        /// </summary>
        private bool advwriteenble;
        /// <summary>
        /// Backed by the field advwriteenble. Writing that field directly inside the class changes
        /// what the getter returns without raising PtsaAdvWriteEnable; only the property setter
        /// notifies.
        /// </summary>
        public bool PtsaAdvWriteEnable
        {
            get => advwriteenble;
            set
            {
                if (advwriteenble == value)
                    return;
                advwriteenble = value;
                RaisePropertyChanged(() => this.PtsaAdvWriteEnable);
            }
        }

        /// <summary>
        /// 重测量次数
        /// </summary>
        private ushort reread_num;
        /// <summary>
        /// Value types compare with ==. Assigning 5 and then 5 again notifies once; assigning 5 and
        /// then 6 notifies twice.
        /// </summary>
        public ushort PtsaRereadNum
        {
            get => reread_num;
            set
            {
                if (reread_num == value)
                    return;
                reread_num = value;
                RaisePropertyChanged(() => this.PtsaRereadNum);
            }
        }
        /// <summary>
        /// PT测量斜率
        /// </summary>
        private float cal_slope;
        /// <summary>
        /// Float setters compare with ==. A NaN never equals the stored NaN, so each NaN assignment
        /// stores and notifies again. 0.0 and -0.0 compare equal, so switching between them keeps
        /// the old value and raises nothing.
        /// </summary>
        public float PtsaSlope
        {
            get => cal_slope;
            set
            {
                if (cal_slope == value)
                    return;
                cal_slope = value;
                RaisePropertyChanged(() => this.PtsaSlope);
            }
        }

        /// <summary>
        /// PT测量温度1
        /// </summary>
        private float ptsa_t1;
        /// <summary>
        /// PtsaT1 and PtsaT2 are independent; neither setter reads the other, so any relation
        /// between the two values is not checked here.
        /// </summary>
        public float PtsaT1
        {
            get => ptsa_t1;
            set
            {
                if (ptsa_t1 == value)
                    return;
                ptsa_t1 = value;
                RaisePropertyChanged(() => this.PtsaT1);
            }
        }

        /// <summary>
        /// PT测量温度2
        /// </summary>
        private float ptsa_t2;
        public float PtsaT2
        {
            get => ptsa_t2;
            set
            {
                if (ptsa_t2 == value)
                    return;
                ptsa_t2 = value;
                RaisePropertyChanged(() => this.PtsaT2);
            }
        }

        /// <summary>
        /// PT测量温度365nmd 温度AD值
        /// </summary>
        private ushort ptsat365d;
        /// <summary>
        /// The field ptsat365d and the property Ptsat365d differ only in the case of one letter. C#
        /// treats them as distinct, so assigning the lowercase one inside the class skips the
        /// notification.
        /// </summary>
        public ushort Ptsat365d
        {
            get => ptsat365d;
            set
            {
                if (ptsat365d == value)
                    return;
                ptsat365d = value;
                RaisePropertyChanged(() => this.Ptsat365d);
            }
        }

        /// <summary>
        /// PT测量探测器365nmd AD值
        /// </summary>
        private ushort ptsas365d;
        /// <summary>
        /// Ptsas365d, like Ptsat365d above and the two 420 members below, is a separate ushort. An
        /// assignment to one never refreshes the others.
        /// </summary>
        public ushort Ptsas365d
        {
            get => ptsas365d;
            set
            {
                if (ptsas365d == value)
                    return;
                ptsas365d = value;
                RaisePropertyChanged(() => this.Ptsas365d);
            }
        }

        /// <summary>
        /// PT测量温度420nmd 温度AD值
        /// </summary>
        private ushort ptsat420d;
        /// <summary>
        /// Same early-return pattern as the 365 pair. Starting from the default 0, assigning 0
        /// raises nothing, and any value from 1 to 65535 stores and notifies.
        /// </summary>
        public ushort Ptsat420d
        {
            get => ptsat420d;
            set
            {
                if (ptsat420d == value)
                    return;
                ptsat420d = value;
                RaisePropertyChanged(() => this.Ptsat420d);
            }
        }

        /// <summary>
        /// PT测量探测器420nmd AD值
        /// </summary>
        private ushort ptsas420d;
        public ushort Ptsas420d
        {
            get => ptsas420d;
            set
            {
                if (ptsas420d == value)
                    return;
                ptsas420d = value;
                RaisePropertyChanged(() => this.Ptsas420d);
            }
        }

        /// <summary>
        /// PT测量温度365nmd 温度AD数字值
        /// </summary>
        private ushort ptsaT365Di;
        /// <summary>
        /// The Di members form a second set of four ushort values, next to Ptsat365d, Ptsas365d,
        /// Ptsat420d and Ptsas420d. Setting PtsaT365Di does not change Ptsat365d, and the reverse
        /// holds as well.
        /// </summary>
        public ushort PtsaT365Di
        {
            get => ptsaT365Di;
            set
            {
                if (ptsaT365Di == value)
                    return;
                ptsaT365Di = value;
                RaisePropertyChanged(() => this.PtsaT365Di);
            }
        }

        /// <summary>
        /// PT测量探测器365nmd AD数字值
        /// </summary>
        private ushort ptsaS365Di;
        /// <summary>
        /// Backed by ptsaS365Di, which differs from the property name only in the case of its first
        /// letter. The same direct-write caution applies as for Ptsat365d.
        /// </summary>
        public ushort PtsaS365Di
        {
            get => ptsaS365Di;
            set
            {
                if (ptsaS365Di == value)
                    return;
                ptsaS365Di = value;
                RaisePropertyChanged(() => this.PtsaS365Di);
            }
        }

        /// <summary>
        /// PT测量温度420nmd 温度AD数字值
        /// </summary>
        private ushort ptsaT420Di;
        public ushort PtsaT420Di
        {
            get => ptsaT420Di;
            set
            {
                if (ptsaT420Di == value)
                    return;
                ptsaT420Di = value;
                RaisePropertyChanged(() => this.PtsaT420Di);
            }
        }

        /// <summary>
        /// PT测量探测器420nmd AD数字值
        /// </summary>
        private ushort ptsaS420Di;
        public ushort PtsaS420Di
        {
            get => ptsaS420Di;
            set
            {
                if (ptsaS420Di == value)
                    return;
                ptsaS420Di = value;
                RaisePropertyChanged(() => this.PtsaS420Di);
            }
        }

        /// <summary>
        /// PT测量计算温度365nm计数值
        /// </summary>
        private ushort ptsactemp365;
        /// <summary>
        /// The backing field is ptsactemp365, not a name built from PtsacT365. Writing ptsactemp365
        /// directly changes the getter's result without a PtsacT365 notification.
        /// </summary>
        public ushort PtsacT365
        {
            get => ptsactemp365;
            set
            {
                if (ptsactemp365 == value)
                    return;
                ptsactemp365 = value;
                RaisePropertyChanged(() => this.PtsacT365);
            }
        }

        /// <summary>
        /// PT测量计算探测器365nm计数值
        /// </summary>
        private ushort ptsacsample365;
        /// <summary>
        /// Backed by ptsacsample365. The four calculated counts, PtsacT365, PtsacS365, PtsacT420
        /// and PtsacS420, each hold 0 to 65535 and notify separately.
        /// </summary>
        public ushort PtsacS365
        {
            get => ptsacsample365;
            set
            {
                if (ptsacsample365 == value)
                    return;
                ptsacsample365 = value;
                RaisePropertyChanged(() => this.PtsacS365);
            }
        }

        /// <summary>
        /// PT测量计算温度420nm计数值
        /// </summary>
        private ushort ptsactemp420;
        public ushort PtsacT420
        {
            get => ptsactemp420;
            set
            {
                if (ptsactemp420 == value)
                    return;
                ptsactemp420 = value;
                RaisePropertyChanged(() => this.PtsacT420);
            }
        }

        /// <summary>
        /// PT测量计算探测器420nm计数值
        /// </summary>

        private ushort ptsacsample420;
        /// <summary>
        /// Backed by ptsacsample420. Only this setter raises the PtsacS420 name.
        /// </summary>
        public ushort PtsacS420
        {
            get => ptsacsample420;
            set
            {
                if (ptsacsample420 == value)
                    return;
                ptsacsample420 = value;
                RaisePropertyChanged(() => this.PtsacS420);
            }
        }

        /// <summary>
        /// PT测量计算时溶液浓度
        /// </summary>
        private ushort ptsa_solution;
        /// <summary>
        /// PtsaSolution is a ushort, so it holds only whole numbers from 0 to 65535. It is a
        /// different member from the float PtsaCalSolution further down, and setting one leaves the
        /// other unchanged.
        /// </summary>
        public ushort PtsaSolution
        {
            get => ptsa_solution;
            set
            {
                if (ptsa_solution == value)
                    return;
                ptsa_solution = value;
                RaisePropertyChanged(() => this.PtsaSolution);
            }
        }

        /// <summary>
        /// PT测量计算时溶液浓度最小值
        /// </summary>
        private float ptsa_minvalue;
        /// <summary>
        /// PtsaMinValue and PtsaMaxValue do not compare against each other. A pair such as 10 and 5
        /// is stored as given, and each raises its own notification.
        /// </summary>
        public float PtsaMinValue
        {
            get => ptsa_minvalue;
            set
            {
                if (ptsa_minvalue == value)
                    return;
                ptsa_minvalue = value;
                RaisePropertyChanged(() => this.PtsaMinValue);
            }

        }
        /// <summary>
        /// PT测量计算时溶液浓度最大值
        /// </summary>
        private float ptsa_maxvalue;
        public float PtsaMaxValue
        {
            get => ptsa_maxvalue;
            set
            {
                if (ptsa_maxvalue == value)
                    return;
                ptsa_maxvalue = value;
                RaisePropertyChanged(() => this.PtsaMaxValue);
            }
        }

        /// <summary>
        /// PT测量色度阈值
        /// </summary>
        private float ptsa_colordarkthreshold;
        /// <summary>
        /// Backed by ptsa_colordarkthreshold, whose name does not match the property. Code that
        /// needs the change event must assign PtsaColorThreshold rather than the field.
        /// </summary>
        public float PtsaColorThreshold
        {
            get => ptsa_colordarkthreshold;
            set
            {
                if (ptsa_colordarkthreshold == value)
                    return;
                ptsa_colordarkthreshold = value;
                RaisePropertyChanged(() => this.PtsaColorThreshold);
            }
        }
        /// <summary>
        /// PT测量浊度阈值
        /// </summary>
        private float ptsa_truthreshold;
        /// <summary>
        /// Backed by ptsa_truthreshold. It is independent of PtsaColorThreshold; neither threshold
        /// setter reads the other.
        /// </summary>
        public  float PtsaTurbThreshold
        {
            get => ptsa_truthreshold;
            set
            {
                if (ptsa_truthreshold == value)
                    return;
                ptsa_truthreshold = value;
                RaisePropertyChanged(() => this.PtsaTurbThreshold);
            }
        }

        /// <summary>
        /// PT测量产品名称
        /// </summary>
        private string ptsa_productname;
        public string PtsaProductName
        {
            get => ptsa_productname;
            set
            {
                // The comparison is ordinal and case-sensitive, and the field starts null.
                // Assigning "" first stores it and notifies, because null is not ordinally equal
                // to "". Changing "abc" to "ABC" also notifies.
                if (string.Equals(ptsa_productname, value, System.StringComparison.Ordinal))
                    return;
                ptsa_productname = value;
                RaisePropertyChanged(() => this.PtsaProductName);
            }
        }
        /// <summary>
        /// PT测量产品因子
        /// </summary>
        private float ptsa_productfactor;
        /// <summary>
        /// The product factor is a float under the same == rule as the other floats. Nothing in its
        /// setter links it to PtsaProductName.
        /// </summary>
        public float PtsaProductFactor
        {
            get => ptsa_productfactor;
            set
            {
                if (ptsa_productfactor == value)
                    return;
                ptsa_productfactor = value;
                RaisePropertyChanged(() => this.PtsaProductFactor);
            }
        }
        /// <summary>
        /// PT测量计算结果显示
        /// </summary>
        private ushort ptsa_DispDarkNum;
        /// <summary>
        /// The notified name is PtsaCalResult, but the backing field is ptsa_DispDarkNum. Search
        /// for the field name as well when tracing where this value is written.
        /// </summary>
        public ushort PtsaCalResult
        {
            get => ptsa_DispDarkNum;
            set
            {
                if (ptsa_DispDarkNum == value)
                    return;
                ptsa_DispDarkNum = value;
                RaisePropertyChanged(() => this.PtsaCalResult);
            }
        }
        /// <summary>
        /// PT测量光阀切换值
        /// </summary>
        private ushort ptsas365gate;
        /// <summary>
        /// Backed by ptsas365gate, a ushort holding 0 to 65535. The float Ptsas365dOff below is a
        /// separate value, and neither setter reads the other.
        /// </summary>
        public ushort PtsaS365SwitchGate
        {
            get => ptsas365gate;
            set
            {
                if (ptsas365gate == value)
                    return;
                ptsas365gate = value;
                RaisePropertyChanged(() => this.PtsaS365SwitchGate);
            }
        }
        /// <summary>
        /// PT测量外挂365光阀通道偏移值
        /// </summary>
        private float ptsas365doff;
        /// <summary>
        /// A float setter. Assigning -0.0 over a stored 0.0 returns early, so the field keeps the
        /// positive zero.
        /// </summary>
        public  float Ptsas365dOff
        {
            get => ptsas365doff;
            set
            {
                if (ptsas365doff == value)
                    return;
                ptsas365doff = value;
                RaisePropertyChanged(() => this.Ptsas365dOff);
            }
        }
        private float ptsa_scmp0origin;
        /// <summary>
        /// originScmp0 through originScmp7 are eight separate float properties, each backed by its
        /// own ptsa_scmpNorigin field. They are not an array, so code that handles all of them must
        /// name each one, and each raises its own notification.
        /// </summary>
        public float originScmp0
        {
            get => ptsa_scmp0origin;
            set
            {
                if (ptsa_scmp0origin == value)
                    return;
                ptsa_scmp0origin = value;
                RaisePropertyChanged(() => this.originScmp0);
            }
        }
        private float ptsa_scmp1origin;
        /// <summary>
        /// Backed by ptsa_scmp1origin. Its index matches the property name, as in the other seven
        /// properties.
        /// </summary>
        public float originScmp1
        {
            get => ptsa_scmp1origin;
            set
            {
                if (ptsa_scmp1origin == value)
                    return;
                ptsa_scmp1origin = value;
                RaisePropertyChanged(() => this.originScmp1);
            }
        }
        private float ptsa_scmp2origin;
        public float originScmp2
        {
            get => ptsa_scmp2origin;
            set
            {
                if (ptsa_scmp2origin == value)
                    return;
                ptsa_scmp2origin = value;
                RaisePropertyChanged(() => this.originScmp2);
            }
        }
        private float ptsa_scmp3origin;
        public float originScmp3
        {
            get => ptsa_scmp3origin;
            set
            {
                if (ptsa_scmp3origin == value)
                    return;
                ptsa_scmp3origin = value;
                RaisePropertyChanged(() => this.originScmp3);
            }
        }
        private float ptsa_scmp4origin;
        /// <summary>
        /// Same pattern as originScmp0. Assigning NaN twice in a row notifies both times, because
        /// NaN is never == NaN.
        /// </summary>
        public float originScmp4
        {
            get => ptsa_scmp4origin;
            set
            {
                if (ptsa_scmp4origin == value)
                    return;
                ptsa_scmp4origin = value;
                RaisePropertyChanged(() => this.originScmp4);
            }
        }
        private float ptsa_scmp5origin;
        public float originScmp5
        {
            get => ptsa_scmp5origin;
            set
            {
                if (ptsa_scmp5origin == value)
                    return;
                ptsa_scmp5origin = value;
                RaisePropertyChanged(() => this.originScmp5);
            }
        }
        private float ptsa_scmp6origin;
        public float originScmp6
        {
            get => ptsa_scmp6origin;
            set
            {
                if (ptsa_scmp6origin == value)
                    return;
                ptsa_scmp6origin = value;
                RaisePropertyChanged(() => this.originScmp6);
            }
        }
        private float ptsa_scmp7origin;
        public float originScmp7
        {
            get => ptsa_scmp7origin;
            set
            {
                if (ptsa_scmp7origin == value)
                    return;
                ptsa_scmp7origin = value;
                RaisePropertyChanged(() => this.originScmp7);
            }
        }


        private float ptsa_v0origin;
        /// <summary>
        /// gainIndexV0 through gainIndexV7 are backed by fields named ptsa_v0origin through
        /// ptsa_v7origin. The field names do not follow the property names, so look up the field
        /// when searching for direct writes.
        /// </summary>
        public float gainIndexV0
        {
            get => ptsa_v0origin;
            set
            {
                if (ptsa_v0origin == value)
                    return;
                ptsa_v0origin = value;
                RaisePropertyChanged(() => this.gainIndexV0);
            }
        }
        private float ptsa_v1origin;
        public float gainIndexV1
        {
            get => ptsa_v1origin;
            set
            {
                if (ptsa_v1origin == value)
                    return;
                ptsa_v1origin = value;
                RaisePropertyChanged(() => this.gainIndexV1);
            }
        }
        private float ptsa_v2origin;
        public float gainIndexV2
        {
            get => ptsa_v2origin;
            set
            {
                if (ptsa_v2origin == value)
                    return;
                ptsa_v2origin = value;
                RaisePropertyChanged(() => this.gainIndexV2);
            }
        }
        private float ptsa_v3origin;
        /// <summary>
        /// Backed by ptsa_v3origin. Like every gainIndexV setter, it only stores and notifies and
        /// does not touch the originScmp values.
        /// </summary>
        public float gainIndexV3
        {
            get => ptsa_v3origin;
            set
            {
                if (ptsa_v3origin == value)
                    return;
                ptsa_v3origin = value;
                RaisePropertyChanged(() => this.gainIndexV3);
            }
        }
        private float ptsa_v4origin;
        public float gainIndexV4
        {
            get => ptsa_v4origin;
            set
            {
                if (ptsa_v4origin == value)
                    return;
                ptsa_v4origin = value;
                RaisePropertyChanged(() => this.gainIndexV4);
            }
        }
        private float ptsa_v5origin;
        public float gainIndexV5
        {
            get => ptsa_v5origin;
            set
            {
                if (ptsa_v5origin == value)
                    return;
                ptsa_v5origin = value;
                RaisePropertyChanged(() => this.gainIndexV5);
            }
        }
        private float ptsa_v6origin;
        public float gainIndexV6
        {
            get => ptsa_v6origin;
            set
            {
                if (ptsa_v6origin == value)
                    return;
                ptsa_v6origin = value;
                RaisePropertyChanged(() => this.gainIndexV6);
            }
        }
        private float ptsa_v7origin;
        /// <summary>
        /// Last of the gainIndexV set. Its field, ptsa_v7origin, starts at 0, so assigning 0 first
        /// raises nothing.
        /// </summary>
        public float gainIndexV7
        {
            get => ptsa_v7origin;
            set
            {
                if (ptsa_v7origin == value)
                    return;
                ptsa_v7origin = value;
                RaisePropertyChanged(() => this.gainIndexV7);
            }
        }
        /// <summary>
        /// PT测量测量
        /// </summary>
        private ReactiveCommand ptsameasure;
        /// <summary>
        /// The measure command slot starts null, like every command slot here, and the property
        /// returns null until something assigns it.
        /// </summary>
        public ReactiveCommand PtsaMeasureCommand
        {
            get => ptsameasure;
            set
            {
                if (Equals(ptsameasure, value))
                    return;
                ptsameasure = value;
                RaisePropertyChanged(() => this.PtsaMeasureCommand);
            }
        }

        /// <summary>
        /// PT测量零透校准命令
        /// </summary>
        private ReactiveCommand calzero;
        public ReactiveCommand PtsaCalZeroCommand
        {
            get => calzero;
            set
            {
                if (Equals(calzero, value))
                    return;
                calzero = value;
                RaisePropertyChanged(() => this.PtsaCalZeroCommand);
            }
        }

        /// <summary>
        /// PT测量设置校准溶液命令
        /// </summary>
        private ReactiveCommand calsolution;
        /// <summary>
        /// PtsaSetCalSolutionCommand and PtsaReadCalSolutionCommand are separate slots. Neither
        /// setter reads or writes PtsaCalSolution.
        /// </summary>
        public ReactiveCommand PtsaSetCalSolutionCommand
        {
            get => calsolution;
            set
            {
                if (Equals(calsolution, value))
                    return;
                calsolution = value;
                RaisePropertyChanged(() => this.PtsaSetCalSolutionCommand);
            }
        }

        /// <summary>
        /// PT测量读取校准溶液
        /// </summary>
        private ReactiveCommand readcalsolution;
        public ReactiveCommand PtsaReadCalSolutionCommand
        {
            get => readcalsolution;
            set
            {
                if (Equals(readcalsolution, value))
                    return;
                readcalsolution = value;
                RaisePropertyChanged(() => this.PtsaReadCalSolutionCommand);
            }
        }
        /// <summary>
        /// PT测量保存PT测量参数
        /// </summary>
        private ReactiveCommand parasave;
        /// <summary>
        /// The parameter-save command is held in the field parasave. Replacing it with the same
        /// instance raises nothing.
        /// </summary>
        public ReactiveCommand PtsaParaSaveCommand
        {
            get => parasave;
            set
            {
                if (Equals(parasave, value))
                    return;
                parasave = value;
                RaisePropertyChanged(() => this.PtsaParaSaveCommand);
            }
        }
        /// <summary>
        /// PT测量校准比色皿浓度
        /// </summary>
        private float ptsacalsolution;
        /// <summary>
        /// A float, unlike the ushort PtsaSolution, so fractional values are kept. The float ==
        /// rule applies: NaN always notifies, and -0.0 over 0.0 does not.
        /// </summary>
        public float PtsaCalSolution
        {
            get => ptsacalsolution;
            set
            {
                if (ptsacalsolution == value)
                    return;
                ptsacalsolution = value;
                RaisePropertyChanged(() => this.PtsaCalSolution);
            }
        }

        /// <summary>
        /// PT测量选择老方法校准使能
        /// </summary>
        private bool isold;
        /// <summary>
        /// IsOldCal and IsNewCal are independent flags that both start false. Setting one to true
        /// does not clear the other, so both can be true at once as far as these setters go.
        /// </summary>
        public bool IsOldCal
        {
            get => isold;
            set
            {
                if (isold == value)
                    return;
                isold = value;
                RaisePropertyChanged(() => this.IsOldCal);
            }
        }

        /// <summary>
        /// PT测量选择新方法校准使能
        /// </summary>
        private bool isnew;
        /// <summary>
        /// Setting IsNewCal to true when it is already true returns early, so listeners see only
        /// real changes of state.
        /// </summary>
        public bool IsNewCal
        {
            get => isnew;
            set
            {
                if (isnew == value)
                    return;
                isnew = value;
                RaisePropertyChanged(() => this.IsNewCal);
            }
        }
        /// <summary>
        /// Has no summary. It holds a status string under the same ordinal, case-sensitive
        /// comparison as PtsaProductName.
        /// </summary>
        private string ptsaRunStatus;
        public string PtsaRunStatus
        {
            get => ptsaRunStatus;
            set
            {
                // Assigning null after a text stores null and notifies once; assigning null a
                // second time returns early.
                if (string.Equals(ptsaRunStatus, value, System.StringComparison.Ordinal))
                    return;
                ptsaRunStatus = value;
                RaisePropertyChanged(() => this.PtsaRunStatus);
            }
        }
        /// <summary>
        /// PT测量启用按钮命令
        /// </summary>
        private ReactiveCommand ptsaEnableCommand;
        public ReactiveCommand PtsaEnableCommand
        {
            get => ptsaEnableCommand;
            set
            {
                if (Equals(ptsaEnableCommand, value))
                    return;
                ptsaEnableCommand = value;
                RaisePropertyChanged(() => this.PtsaEnableCommand);
            }
        }

        /// <summary>
        /// PT测量AD测试按钮命令
        /// </summary>
        private ReactiveCommand ptsaADTestCommand;
        /// <summary>
        /// The AD test command is stored in ptsaADTestCommand, a field whose name differs from the
        /// property only in the case of its first letter.
        /// </summary>
        public ReactiveCommand PtsaADTestCommand
        {
            get => ptsaADTestCommand;
            set
            {
                if (Equals(ptsaADTestCommand, value))
                    return;
                ptsaADTestCommand = value;
                RaisePropertyChanged(() => this.PtsaADTestCommand);
            }
        }
        /// <summary>
        /// PT 获取电流起始AD值
        /// </summary>
        private ushort ptsaCurrentStart;
        /// <summary>
        /// PtsaCurrentStart and PtsaCurrentStep are ushorts and are not checked against each other.
        /// A Step of 0 is stored like any other value.
        /// </summary>
        public ushort PtsaCurrentStart
        {
            get => ptsaCurrentStart;
            set
            {
                if (ptsaCurrentStart == value)
                    return;
                ptsaCurrentStart = value;
                RaisePropertyChanged(() => this.PtsaCurrentStart);
            }
        }
        /// <summary>
        /// PT 获取电流增量
        /// </summary>
        private ushort ptsaCurrentStep;
        public ushort PtsaCurrentStep
        {
            get => ptsaCurrentStep;
            set
            {
                if (ptsaCurrentStep == value)
                    return;
                ptsaCurrentStep = value;
                RaisePropertyChanged(() => this.PtsaCurrentStep);
            }
        }
        /// <summary>
        /// 调取PT温度A365AD命令
        /// </summary>
        private ReactiveCommand ptsaGetCurCommand;
        /// <summary>
        /// The get, set, auto and stop-auto command slots are four independent fields. Assigning
        /// PtsaStopPCAutoCurCommand does not change PtsaPCAutoCurCommand, and the reverse holds as
        /// well.
        /// </summary>
        public ReactiveCommand PtsaGetCurCommand
        {
            get => ptsaGetCurCommand;
            set
            {
                if (Equals(ptsaGetCurCommand, value))
                    return;
                ptsaGetCurCommand = value;
                RaisePropertyChanged(() => this.PtsaGetCurCommand);
            }
        }

        /// <summary>
        /// 设置PT温度A365AD命令
        /// </summary>
        private ReactiveCommand ptsaSetCurCommand;
        public ReactiveCommand PtsaSetCurCommand
        {
            get => ptsaSetCurCommand;
            set
            {
                if (Equals(ptsaSetCurCommand, value))
                    return;
                ptsaSetCurCommand = value;
                RaisePropertyChanged(() => this.PtsaSetCurCommand);
            }
        }

        /// <summary>
        /// 自动获取PT温度A365AD命令
        /// </summary>
        private ReactiveCommand ptsaPCAutoCurCommand;
        public ReactiveCommand PtsaPCAutoCurCommand
        {
            get => ptsaPCAutoCurCommand;
            set
            {
                if (Equals(ptsaPCAutoCurCommand, value))
                    return;
                ptsaPCAutoCurCommand = value;
                RaisePropertyChanged(() => this.PtsaPCAutoCurCommand);
            }
        }
        /// <summary>
        /// 停止自动获取PT温度A365AD命令
        /// </summary>
        private ReactiveCommand ptsaStopPCAutoCurCommand;
        /// <summary>
        /// Like the other command setters, this one only stores and notifies. Nothing in this file
        /// links the stop command to the auto command.
        /// </summary>
        public ReactiveCommand PtsaStopPCAutoCurCommand
        {
            get => ptsaStopPCAutoCurCommand;
            set
            {
                if (Equals(ptsaStopPCAutoCurCommand, value))
                    return;
                ptsaStopPCAutoCurCommand = value;
                RaisePropertyChanged(() => this.PtsaStopPCAutoCurCommand);
            }
        }
        /// <summary>
        /// PT 自动温度365起始AD值
        /// </summary>
        private ushort ptsatAutoT365Start;
        /// <summary>
        /// The PtsatAuto values are separate ushorts for Start, Step, Max and Min. Their setters do
        /// not compare them, so Min above Max, or a Start outside Min to Max, is stored as given.
        /// </summary>
        public ushort PtsatAutoT365Start
        {
            get => ptsatAutoT365Start;
            set
            {
                if (ptsatAutoT365Start == value)
                    return;
                ptsatAutoT365Start = value;
                RaisePropertyChanged(() => this.PtsatAutoT365Start);
            }
        }
        /// <summary>
        ///  PT 自动温度365增量
        /// </summary>
        private ushort ptsatAutoT365Step;
        public ushort PtsatAutoT365Step
        {
            get => ptsatAutoT365Step;
            set
            {
                if (ptsatAutoT365Step == value)
                    return;
                ptsatAutoT365Step = value;
                RaisePropertyChanged(() => this.PtsatAutoT365Step);
            }
        }
        /// <summary>
        /// PT 自动温度365最大值
        /// </summary>
        private ushort ptsatAutoT365Max;
        public ushort PtsatAutoT365Max
        {
            get => ptsatAutoT365Max;
            set
            {
                if (ptsatAutoT365Max == value)
                    return;
                ptsatAutoT365Max = value;
                RaisePropertyChanged(() => this.PtsatAutoT365Max);
            }
        }
        /// <summary>
        /// PT 自动温度365最小值
        /// </summary>
        private ushort ptsatAutoT365Min;
        /// <summary>
        /// Min starts at 0 like every ushort field here, so the first assignment of 0 raises no
        /// notification.
        /// </summary>
        public ushort PtsatAutoT365Min
        {
            get => ptsatAutoT365Min;
            set
            {
                if (ptsatAutoT365Min == value)
                    return;
                ptsatAutoT365Min = value;
                RaisePropertyChanged(() => this.PtsatAutoT365Min);
            }
        }

        /// <summary>
        /// PT 自动探测器365起始AD值
        /// </summary>
        private ushort ptsatAutoS365Start;
        /// <summary>
        /// The detector 365 values follow the same Start, Step, Max and Min layout as the
        /// temperature 365 values. Each is stored and notified on its own.
        /// </summary>
        public ushort PtsatAutoS365Start
        {
            get => ptsatAutoS365Start;
            set
            {
                if (ptsatAutoS365Start == value)
                    return;
                ptsatAutoS365Start = value;
                RaisePropertyChanged(() => this.PtsatAutoS365Start);
            }
        }
        /// <summary>
        ///  PT 自动探测器365增量
        /// </summary>
        private ushort ptsatAutoS365Step;
        public ushort PtsatAutoS365Step
        {
            get => ptsatAutoS365Step;
            set
            {
                if (ptsatAutoS365Step == value)
                    return;
                ptsatAutoS365Step = value;
                RaisePropertyChanged(() => this.PtsatAutoS365Step);
            }
        }
        /// <summary>
        /// PT 自动探测器365最大值
        /// </summary>

        private ushort ptsatAutoS365Max;
        public ushort PtsatAutoS365Max
        {
            get => ptsatAutoS365Max;
            set
            {
                if (ptsatAutoS365Max == value)
                    return;
                ptsatAutoS365Max = value;
                RaisePropertyChanged(() => this.PtsatAutoS365Max);
            }
        }
        /// <summary>
        /// PT 自动探测器365最小值
        /// </summary>
        private ushort ptsatAutoS365Min;
        public ushort PtsatAutoS365Min
        {
            get => ptsatAutoS365Min;
            set
            {
                if (ptsatAutoS365Min == value)
                    return;
                ptsatAutoS365Min = value;
                RaisePropertyChanged(() => this.PtsatAutoS365Min);
            }
        }
        /// <summary>
        /// PT 自动温度420起始AD值
        /// </summary>
        private ushort ptsatAutoT420Start;
        /// <summary>
        /// The 420 temperature values mirror the 365 ones. Setting PtsatAutoT420Start does not
        /// change PtsatAutoT365Start, and the reverse holds as well.
        /// </summary>
        public ushort PtsatAutoT420Start
        {
            get => ptsatAutoT420Start;
            set
            {
                if (ptsatAutoT420Start == value)
                    return;
                ptsatAutoT420Start = value;
                RaisePropertyChanged(() => this.PtsatAutoT420Start);
            }
        }
        /// <summary>
        ///  PT 自动温度420增量
        /// </summary>
        private ushort ptsatAutoT420Step;
        public ushort PtsatAutoT420Step
        {
            get => ptsatAutoT420Step;
            set
            {
                if (ptsatAutoT420Step == value)
                    return;
                ptsatAutoT420Step = value;
                RaisePropertyChanged(() => this.PtsatAutoT420Step);
            }
        }
        /// <summary>
        /// PT 自动温度420最大值
        /// </summary>
        private ushort ptsatAutoT420Max;
        public ushort PtsatAutoT420Max
        {
            get => ptsatAutoT420Max;
            set
            {
                if (ptsatAutoT420Max == value)
                    return;
                ptsatAutoT420Max = value;
                RaisePropertyChanged(() => this.PtsatAutoT420Max);
            }
        }
        /// <summary>
        /// PT 自动温度420最小值
        /// </summary>
        private ushort ptsatAutoT420Min;
        public ushort PtsatAutoT420Min
        {
            get => ptsatAutoT420Min;
            set
            {
                if (ptsatAutoT420Min == value)
                    return;
                ptsatAutoT420Min = value;
                RaisePropertyChanged(() => this.PtsatAutoT420Min);
            }
        }
        /// <summary>
        /// PT 自动探测器420起始AD值
        /// </summary>
        private ushort ptsatAutoS420Start;
        /// <summary>
        /// Stored in ptsatAutoS420Start. As with every other property here, its setter notifies
        /// only under the PtsatAutoS420Start name.
        /// </summary>
        public ushort PtsatAutoS420Start
        {
            get => ptsatAutoS420Start;
            set
            {
                if (ptsatAutoS420Start == value)
                    return;
                ptsatAutoS420Start = value;
                RaisePropertyChanged(() => this.PtsatAutoS420Start);
            }
        }
        #endregion
    }
}
