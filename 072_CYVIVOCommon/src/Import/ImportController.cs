/*
 * Saves imported rows one at a time and keeps going after a row fails. Save gathers the failures
 * into one text and throws a ValidationException at the end. Save2 returns a success or failure
 * result for each row and first gives an id to new entities that lack one. Row numbers in messages
 * are RowIndex plus one, so they start at 1.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Domain.Validation;
using CYVIVO.Domain;

namespace CYVIVO.Common.Import
{
    public class ImportController: DomainController
    {
        public virtual void Save(IList<RowData> data)
        {
            string errorMsgs = "";
            CYVIVO.Domain.IRepository repository = null;
            foreach (var d in data)
            {
                try
                {
                    // The repository is fetched once and reused, so later rows are saved through
                    // the first entity's repository; if fetching throws, the next row tries again.
                    if (repository == null)
                    {
                        repository = d.Entity.GetRepository();
                    }
                    repository.Save(d.Entity);
                }
                catch (Exception ex)
                {
                    // GetBaseException gives the innermost cause, and the line is prefixed with
                    // the one-based row number.
                    errorMsgs += $"第[{ d.RowIndex+1}]行:{ex.GetBaseException().Message}\r\n";
                }
            }
            // This throws only after every row has been tried, so one bad row does not stop the
            // rest.
            if (errorMsgs.IsNotEmpty())
            {
                throw new ValidationException(errorMsgs);
            }
        }
        public virtual List<ImportMessageResult> Save2(IList<RowData> data)
        {
            List<ImportMessageResult> messages = new List<ImportMessageResult>();

            CYVIVO.Domain.EntityRepository repository = null;
            double sequence = 0.0;
            double sequence2 = 0.0;
            foreach (var d in data)
            {
                try
                {

                    if (repository == null)
                    {
                        repository = d.Entity.GetRepository() as CYVIVO.Domain.EntityRepository;
                        sequence = repository.GetDoubleKeyNextId();
                    }

                    //处理保存
                    if(d.Entity.PersistenceStatus == CYVIVO.Domain.PersistenceStatus.New)
                    {
                        if(!d.Entity.HasId)
                        {
                            if (repository.UseSnowflake)
                            {
                                sequence = repository.GetDoubleKeyNextId();
                                d.Entity.SetId(sequence);
                            }
                            else
                            {
                                // Without snowflake ids, one fetched key serves up to 10,000 rows
                                // by adding sequence2/100000 as a fraction. With key 500, rows get
                                // 500, 500.00001, 500.00002 and so on. Once the counter passes
                                // 9999, it restarts at 0 and a new key is fetched.
                                if (sequence2 > 9999)
                                {
                                    sequence2 = 0;
                                    sequence = repository.GetDoubleKeyNextId();
                                }
                                d.Entity.SetId(sequence + sequence2 / 100000);
                                sequence2++;
                            }

                        }
                    }
        

                    repository.Save(d.Entity);
                    messages.Add(new ImportMessageResult()
                    {
                        RowNum = d.RowIndex + 1,
                        MsgType = ImportMessageType.SaveSucess,
                        Message = "保存成功！".L10N()
                    });
                }
                catch (Exception ex)
                {
                    messages.Add(new ImportMessageResult() {RowNum= d.RowIndex + 1, MsgType =ImportMessageType.SaveFail, Message = ex.GetBaseException().Message });
                }
            }
            return messages;
        }
    }
}
