/*
 * Runs deferred database writes for the premarital exam handler. Each nested task or holder keeps
 * an ArrayList of queued SQL entries and, when its method is called, passes that list to
 * DbHelper.ExecuteSqlTran in a single call. The national-table and lock methods first append one
 * log entry built by NationalTableLogWriter, but only when the shared list already holds work. The
 * visit-record and ExamOrder submitters append one log entry per record before executing. The
 * delete tasks add nothing and run only what the caller queued, and every method catches
 * exceptions and reports them through bRzexcption.WriteExcption with a fixed tag and the current
 * operator instead of rethrowing.
 */
using AppInterFace;
using DataModels;
using JGeneral;
using BusinessLogic;
using System.Collections.Generic;
using System.Collections;
using System;
using JDBGeneral;
using Newtonsoft.Json;
using eroStandComm;
using AppPhoto;
using AppOpenIFS;

namespace App.MarriageExam
{
    public partial class PremaritalBasicHandler : AppInterFace.BzInterFace
    {
        private sealed partial class GtbHqbjHolder
        {
            /// <summary>
            /// Appends an 'add' log entry for HqbjRecord to the owner's shared list, then runs the
            /// whole list. For example, with two statements already queued the list grows to three
            /// and all three go to ExecuteSqlTran. With an empty list no log entry is added and
            /// nothing runs. The list is changed in place, so the added entry is still in
            /// Owner.ListRz after the call.
            /// </summary>
            internal void AddNationalTable()
            {
                try
                {
                    // The log row is queued only when at least one caller statement is already
                    // waiting, so an empty batch never turns into a log-only write.
                    if (Owner.ListRz.Count > 0)
                    {
                        // The entry is appended after the caller's statements, so it is the last
                        // element of the list handed to ExecuteSqlTran.
                        Owner.ListRz.Add(NationalTableLogWriter.WrieteRzSql(HqbjRecord, Owner.Owner.currentOperator, "add", "婚检国统表新增"));
                    }
                    // Checked again after the append. Because the append happens only on a
                    // non-empty list, this is true exactly when the first check was true.
                    if (Owner.ListRz.Count > 0)
                    {
                        // Sends every queued entry, the caller's statements plus the log row, in
                        // one call.
                        DbHelper.ExecuteSqlTran(Owner.ListRz);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure ends up here, whether from ExecuteSqlTran, the log writer, or a
                    // null Owner.ListRz. It is recorded under this tag with the operator, and the
                    // caller receives no exception.
                    bRzexcption.WriteExcption("hqbjAdd", ex, Owner.Owner.currentOperator);
                }
            }

            /// <summary>
            /// Same sequence as AddNationalTable, but the action code passed to the writer is
            /// 'edit' and failures carry their own tag.
            /// </summary>
            internal void EditNationalTable()
            {
                try
                {
                    if (Owner.ListRz.Count > 0)
                    {
                        // Writes the 'edit' action for the same HqbjRecord, and only when caller
                        // statements are already queued.
                        Owner.ListRz.Add(NationalTableLogWriter.WrieteRzSql(HqbjRecord, Owner.Owner.currentOperator, "edit", "孕优国统表修改"));
                    }
                    if (Owner.ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(Owner.ListRz);
                    }
                }
                catch (Exception ex)
                {
                    // Reported under yqgtbEdit with the operator taken from the owner's owner.
                    bRzexcption.WriteExcption("yqgtbEdit", ex, Owner.Owner.currentOperator);
                }
            }

            /// <summary>
            /// Performs the same steps as EditNationalTable with the same action code, label and
            /// error tag. Each call appends another log entry to the shared list.
            /// </summary>
            internal void EditNationalTableAgain()
            {
                try
                {
                    if (Owner.ListRz.Count > 0)
                    {
                        // Every call that sees a non-empty list adds one more entry. Running this
                        // after EditNationalTable on the same list therefore leaves two edit log
                        // rows in it.
                        Owner.ListRz.Add(NationalTableLogWriter.WrieteRzSql(HqbjRecord, Owner.Owner.currentOperator, "edit", "孕优国统表修改"));
                    }
                    if (Owner.ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(Owner.ListRz);
                    }
                }
                catch (Exception ex)
                {
                    // Uses the same tag as EditNationalTable, so failures from the two methods
                    // cannot be told apart in the exception log.
                    bRzexcption.WriteExcption("yqgtbEdit", ex, Owner.Owner.currentOperator);
                }
            }
        }

        /// <summary>
        /// Carries one national-table record plus the context whose shared list and operator are
        /// used when that record is deleted.
        /// </summary>
        private sealed class NationalTableDeleteTask
        {
            /// <summary>
            /// The record written into the 'delete' log entry.
            /// </summary>
            public NationalTableRecord NationalTable;
            /// <summary>
            /// Supplies ListRz, which should already hold the delete statements, and, through its
            /// own Owner, the currentOperator.
            /// </summary>
            public MarriageCheckContext Owner;
            public Action OnComplete;

            /// <summary>
            /// Appends a 'delete' log entry for NationalTable when the context list already has
            /// statements, then executes the list. An empty list means no log entry and no database
            /// call.
            /// </summary>
            internal void DeleteNationalTable()
            {
                try
                {
                    if (Owner.ListRz.Count > 0)
                    {
                        // The log entry goes in after the caller's delete statements, in the same
                        // list instance the context holds.
                        Owner.ListRz.Add(NationalTableLogWriter.WrieteRzSql(NationalTable, Owner.Owner.currentOperator, "delete", "婚检国统表删除"));
                    }
                    if (Owner.ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(Owner.ListRz);
                    }
                }
                catch (Exception ex)
                {
                    // Delete failures are reported under hqbjgtbDelete rather than the add or edit
                    // tags.
                    bRzexcption.WriteExcption("hqbjgtbDelete", ex, Owner.Owner.currentOperator);
                }
            }
        }

        /// <summary>
        /// Holds the record being unlocked and the context whose queued statements the unlock log
        /// entry joins.
        /// </summary>
        private sealed class NationalTableLockTask
        {
            /// <summary>
            /// Record passed to the log writer together with the 'lock' action code.
            /// </summary>
            public NationalTableRecord old;
            public MarriageCheckContext Owner;
            public Action OnUnlock;
            public Action OnComplete;

            /// <summary>
            /// Queues a 'lock' log entry for old behind any statements already in the list and
            /// executes them together. Failures are logged under jbqdLock.
            /// </summary>
            internal void UnlockRecord()
            {
                try
                {
                    if (Owner.ListRz.Count > 0)
                    {
                        // Skipped when the list is empty, so an unlock with no queued statements
                        // writes neither a log row nor anything else.
                        Owner.ListRz.Add(NationalTableLogWriter.WrieteRzSql(old, Owner.Owner.currentOperator, "lock", "婚检国统表解锁"));
                    }
                    if (Owner.ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(Owner.ListRz);
                    }
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("jbqdLock", ex, Owner.Owner.currentOperator);
                }
            }

            /// <summary>
            /// Same steps as UnlockRecord. Only the error tag passed to WriteExcption differs, so
            /// failures from the two methods stay separate in the exception log.
            /// </summary>
            internal void UnlockNationalTable()
            {
                try
                {
                    if (Owner.ListRz.Count > 0)
                    {
                        Owner.ListRz.Add(NationalTableLogWriter.WrieteRzSql(old, Owner.Owner.currentOperator, "lock", "婚检国统表解锁"));
                    }
                    if (Owner.ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(Owner.ListRz);
                    }
                }
                catch (Exception ex)
                {
                    // Reported under hqbjgtbLock with the handler's current operator.
                    bRzexcption.WriteExcption("hqbjgtbLock", ex, Owner.Owner.currentOperator);
                }
            }
        }

        /// <summary>
        /// Submits visit records. Unlike the national-table tasks, it logs every record even when
        /// ListRz starts out empty.
        /// </summary>
        private sealed class VisitRecordSubmitTask
        {
            /// <summary>
            /// Statements to run. The task appends one log entry per visit record to this same list
            /// instance, so the caller's list grows.
            /// </summary>
            public ArrayList ListRz;
            /// <summary>
            /// Records to log; one 'add' entry is queued for each.
            /// </summary>
            public List<VisitRecord> ListJzjl;
            public PremaritalBasicHandler Owner;

            /// <summary>
            /// Example: ListRz holding one statement and ListJzjl holding three records ends with
            /// four entries passed to ExecuteSqlTran. With both lists empty nothing is called. A
            /// null ListJzjl throws on Count and the exception goes to the catch.
            /// </summary>
            internal void SaveVisitRecords()
            {
                try
                {
                    if (ListJzjl.Count > 0)
                    {
                        foreach (VisitRecord record in ListJzjl)
                        {
                            // Log entries are built in list order from each record and the
                            // handler's current operator.
                            ListRz.Add(VisitRecordLogWriter.WrieteRzSql(record, Owner.currentOperator, "add", "就诊记录提交"));
                        }
                    }
                    // Runs even when ListJzjl was empty, as long as the caller queued statements
                    // of its own.
                    if (ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListRz);
                    }
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("jzjlSaveCallBack", ex, Owner.currentOperator);
                }
            }

            /// <summary>
            /// Its body matches SaveVisitRecords step for step, including the failure tag. Each
            /// call appends a fresh set of log entries to the same ListRz, so a second call on one
            /// task runs the list with the earlier entries still in it.
            /// </summary>
            internal void SaveVisitRecordsCallback()
            {
                try
                {
                    if (ListJzjl.Count > 0)
                    {
                        foreach (VisitRecord record in ListJzjl)
                        {
                            // Appends to whatever ListRz already holds, including entries left by
                            // an earlier call on this task.
                            ListRz.Add(VisitRecordLogWriter.WrieteRzSql(record, Owner.currentOperator, "add", "就诊记录提交"));
                        }
                    }
                    if (ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListRz);
                    }
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("jzjlSaveCallBack", ex, Owner.currentOperator);
                }
            }
        }

        /// <summary>
        /// Executes deletion statements the caller has already put in ListRz; this task adds no log
        /// entries of its own.
        /// </summary>
        private sealed class BasicInfoDeleteTask
        {
            public ArrayList ListRz;
            public PremaritalBasicHandler Owner;

            internal void DeleteBasicInfo()
            {
                try
                {
                    // An empty list means no database call and no error report.
                    if (ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListRz);
                    }
                }
                catch (Exception ex)
                {
                    // Failures are reported under HjyyJbzlDelete, and the caller receives no
                    // exception.
                    bRzexcption.WriteExcption("HjyyJbzlDelete", ex, Owner.currentOperator);
                }
            }
        }

        /// <summary>
        /// Holds a prepared list of statements. Each of its eleven methods does the same
        /// check-and-execute step and reports failures under bsxwnDelete.
        /// </summary>
        private sealed class BehaviorDeleteTask
        {
            public ArrayList ListRz;
            public PremaritalBasicHandler Owner;

            /// <summary>
            /// Runs ListRz only when it has entries. The numbered methods that follow have
            /// identical bodies.
            /// </summary>
            internal void DeleteBehavior1()
            {
                try
                {
                    if (ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListRz);
                    }
                }
                catch (Exception ex)
                {
                    // The tag is shared by all eleven methods, so the log does not show which one
                    // failed.
                    bRzexcption.WriteExcption("bsxwnDelete", ex, Owner.currentOperator);
                }
            }

            internal void DeleteBehavior2()
            {
                try
                {
                    if (ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListRz);
                    }
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("bsxwnDelete", ex, Owner.currentOperator);
                }
            }

            internal void DeleteBehavior3()
            {
                try
                {
                    if (ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListRz);
                    }
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("bsxwnDelete", ex, Owner.currentOperator);
                }
            }

            internal void DeleteBehavior4()
            {
                try
                {
                    if (ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListRz);
                    }
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("bsxwnDelete", ex, Owner.currentOperator);
                }
            }

            internal void DeleteBehavior5()
            {
                try
                {
                    if (ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListRz);
                    }
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("bsxwnDelete", ex, Owner.currentOperator);
                }
            }

            /// <summary>
            /// Nothing is appended here, so calling any of these methods twice on one task sends
            /// the same statements to ExecuteSqlTran again.
            /// </summary>
            internal void DeleteBehavior6()
            {
                try
                {
                    if (ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListRz);
                    }
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("bsxwnDelete", ex, Owner.currentOperator);
                }
            }

            internal void DeleteBehavior7()
            {
                try
                {
                    if (ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListRz);
                    }
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("bsxwnDelete", ex, Owner.currentOperator);
                }
            }

            internal void DeleteBehavior8()
            {
                try
                {
                    if (ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListRz);
                    }
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("bsxwnDelete", ex, Owner.currentOperator);
                }
            }

            internal void DeleteBehavior9()
            {
                try
                {
                    if (ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListRz);
                    }
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("bsxwnDelete", ex, Owner.currentOperator);
                }
            }

            internal void DeleteBehavior10()
            {
                try
                {
                    if (ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListRz);
                    }
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("bsxwnDelete", ex, Owner.currentOperator);
                }
            }

            /// <summary>
            /// Last variant. Like the others, it adds nothing to ListRz and runs it only when it is
            /// non-empty.
            /// </summary>
            internal void DeleteBehavior11()
            {
                try
                {
                    if (ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListRz);
                    }
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("bsxwnDelete", ex, Owner.currentOperator);
                }
            }
        }

        /// <summary>
        /// Twelve check-and-execute methods over one prepared list. They differ only in the failure
        /// tag: the first and seventh use bsxwvDelete, the rest bsxwnDelete.
        /// </summary>
        private sealed class BehaviorBatchDeleteTask
        {
            public ArrayList ListRz;
            public PremaritalBasicHandler Owner;

            /// <summary>
            /// Runs the caller-filled list if non-empty, adding no log entry.
            /// </summary>
            internal void DeleteBehaviorBatch1()
            {
                try
                {
                    if (ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListRz);
                    }
                }
                catch (Exception ex)
                {
                    // Uses bsxwvDelete, the tag BehaviorRecordDeleteTask also uses, not the
                    // bsxwnDelete used by most methods in this class.
                    bRzexcption.WriteExcption("bsxwvDelete", ex, Owner.currentOperator);
                }
            }

            internal void DeleteBehaviorBatch2()
            {
                try
                {
                    if (ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListRz);
                    }
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("bsxwnDelete", ex, Owner.currentOperator);
                }
            }

            internal void DeleteBehaviorBatch3()
            {
                try
                {
                    if (ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListRz);
                    }
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("bsxwnDelete", ex, Owner.currentOperator);
                }
            }

            internal void DeleteBehaviorBatch4()
            {
                try
                {
                    if (ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListRz);
                    }
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("bsxwnDelete", ex, Owner.currentOperator);
                }
            }

            internal void DeleteBehaviorBatch5()
            {
                try
                {
                    if (ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListRz);
                    }
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("bsxwnDelete", ex, Owner.currentOperator);
                }
            }

            internal void DeleteBehaviorBatch6()
            {
                try
                {
                    if (ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListRz);
                    }
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("bsxwnDelete", ex, Owner.currentOperator);
                }
            }

            /// <summary>
            /// Same as DeleteBehaviorBatch1, including its bsxwvDelete tag.
            /// </summary>
            internal void DeleteBehaviorBatch7()
            {
                try
                {
                    if (ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListRz);
                    }
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("bsxwvDelete", ex, Owner.currentOperator);
                }
            }

            internal void DeleteBehaviorBatch8()
            {
                try
                {
                    if (ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListRz);
                    }
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("bsxwnDelete", ex, Owner.currentOperator);
                }
            }

            internal void DeleteBehaviorBatch9()
            {
                try
                {
                    if (ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListRz);
                    }
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("bsxwnDelete", ex, Owner.currentOperator);
                }
            }

            internal void DeleteBehaviorBatch10()
            {
                try
                {
                    if (ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListRz);
                    }
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("bsxwnDelete", ex, Owner.currentOperator);
                }
            }

            internal void DeleteBehaviorBatch11()
            {
                try
                {
                    if (ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListRz);
                    }
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("bsxwnDelete", ex, Owner.currentOperator);
                }
            }

            /// <summary>
            /// Final variant; it behaves like DeleteBehaviorBatch2 through 6 and 8 through 11.
            /// </summary>
            internal void DeleteBehaviorBatch12()
            {
                try
                {
                    if (ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListRz);
                    }
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("bsxwnDelete", ex, Owner.currentOperator);
                }
            }
        }

        /// <summary>
        /// Bundles the statement list and handler so a task can reach both through one reference.
        /// VisitRecordYzjlSubmitTask reads them through its Context field.
        /// </summary>
        private sealed class DeleteContext
        {
            public ArrayList ListRz;
            public PremaritalBasicHandler Owner;
        }

        /// <summary>
        /// Same flow as VisitRecordSubmitTask, but for ExamOrder entries, logged through
        /// YzjlLogWriter, with the list and operator reached via Context.
        /// </summary>
        private sealed class VisitRecordYzjlSubmitTask
        {
            /// <summary>
            /// Orders to log; each adds one 'add' entry to Context.ListRz.
            /// </summary>
            public List<ExamOrder> VisitRecordYzjlList;
            public DeleteContext Context;

            /// <summary>
            /// Example: two orders and an empty Context.ListRz give two log entries and one
            /// ExecuteSqlTran call. No orders and an empty list skip the call.
            /// </summary>
            internal void SubmitYzjlRecords()
            {
                try
                {
                    if (VisitRecordYzjlList.Count > 0)
                    {
                        foreach (ExamOrder record in VisitRecordYzjlList)
                        {
                            Context.ListRz.Add(YzjlLogWriter.WrieteRzSql(record, Context.Owner.currentOperator, "add", "就诊记录提交"));
                        }
                    }
                    if (Context.ListRz.Count > 0)
                    {
                        // Executes the context's list, which now holds the caller's statements
                        // followed by the order log entries.
                        DbHelper.ExecuteSqlTran(Context.ListRz);
                    }
                }
                catch (Exception ex)
                {
                    // Shares the jzjlSaveCallBack tag with the visit-record submitter, so the log
                    // does not separate the two.
                    bRzexcption.WriteExcption("jzjlSaveCallBack", ex, Context.Owner.currentOperator);
                }
            }
        }

        private sealed class VisitRecordDeleteTask
        {
            public ArrayList ListRz;
            public PremaritalBasicHandler Owner;

            /// <summary>
            /// Plain execute of a caller-filled list; the tag jzjlDelete identifies its failures.
            /// </summary>
            internal void DeleteVisitRecords()
            {
                try
                {
                    if (ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListRz);
                    }
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("jzjlDelete", ex, Owner.currentOperator);
                }
            }
        }

        private sealed class BehaviorRecordDeleteTask
        {
            public ArrayList ListRz;
            public PremaritalBasicHandler Owner;

            /// <summary>
            /// Runs caller-queued statements if any. It shares its failure tag with
            /// DeleteBehaviorBatch1 and DeleteBehaviorBatch7.
            /// </summary>
            internal void DeleteBehaviorRecords()
            {
                try
                {
                    if (ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListRz);
                    }
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("bsxwvDelete", ex, Owner.currentOperator);
                }
            }
        }

        private sealed class ResidentDeleteTask
        {
            public ArrayList ListRz;
            public PremaritalBasicHandler Owner;

            /// <summary>
            /// Executes caller-queued statements and reports failures under zysfdjDelete.
            /// </summary>
            internal void DeleteResidentRecords()
            {
                try
                {
                    if (ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListRz);
                    }
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("zysfdjDelete", ex, Owner.currentOperator);
                }
            }
        }

        private sealed class ReportDeleteTask
        {
            public ArrayList ListRz;
            public PremaritalBasicHandler Owner;

            /// <summary>
            /// Last task of the same shape: it adds no log entries, runs ListRz if non-empty, and
            /// reports failures under YcfQxedjDelete.
            /// </summary>
            internal void DeleteReportRecords()
            {
                try
                {
                    if (ListRz.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListRz);
                    }
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("YcfQxedjDelete", ex, Owner.currentOperator);
                }
            }
        }
    }
}
