-- 短信业务对象的表
CREATE TABLE IF NOT EXISTS SmsSendLog (
    Id serial PRIMARY KEY,
    AccountName text,
    Mobiles text,
    Content text,
    SendCount int,
    IsSuccess boolean,
    Message text,
    LogTime timestamp NOT NULL DEFAULT now()
);

CREATE TABLE IF NOT EXISTS SmsReceive (
    Id serial PRIMARY KEY,
    AccountName text,
    Mobile text,
    Content text,
    ReceiveTime text,
    CellNumber text,
    LogTime timestamp NOT NULL DEFAULT now()
);
