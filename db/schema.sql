-- The plaza database in its plainest working form, for the PostgreSQL behind the Oracle client
-- stand-in (stubs/Oracle.ManagedDataAccess). Rerunnable: it drops and recreates everything.
DROP TABLE IF EXISTS DUAL, MD_SHIFT, MD_USER, TXN_DETAIL, SHIFT_DETAIL CASCADE;
DROP FUNCTION IF EXISTS F_CHK_USER_PASS, f_txndetail_insert_MobileApi, F_SHIFT_DETAIL_MOBILE_APP;

CREATE TABLE DUAL (DUMMY VARCHAR(1));
INSERT INTO DUAL VALUES ('X');

-- Times are hh:mm:ss of day; a shift whose end is before its start runs over midnight.
-- DATA_REPLICATE 1: the hours after midnight count for the previous day's transactions.
CREATE TABLE MD_SHIFT (
    SHIFT_CODE INTEGER PRIMARY KEY,
    SHIFT_DESC VARCHAR(50) NOT NULL,
    SHIFT_START_TIME VARCHAR(8) NOT NULL,
    SHIFT_END_TIME VARCHAR(8) NOT NULL,
    DATA_REPLICATE INTEGER NOT NULL DEFAULT 0,
    SHIFT_STATUS CHAR(1) NOT NULL DEFAULT 'O',
    B_CANCEL INTEGER NOT NULL DEFAULT 0
);
INSERT INTO MD_SHIFT (SHIFT_CODE, SHIFT_DESC, SHIFT_START_TIME, SHIFT_END_TIME, DATA_REPLICATE) VALUES
    (1, 'MORNING', '06:00:00', '13:59:59', 0),
    (2, 'EVENING', '14:00:00', '21:59:59', 0),
    (3, 'NIGHT', '22:00:00', '05:59:59', 1);

CREATE TABLE MD_USER (
    USER_ID VARCHAR(50) PRIMARY KEY,
    USER_PASSWORD VARCHAR(100) NOT NULL
);
INSERT INTO MD_USER VALUES ('operator1', 'op1@plaza');

CREATE FUNCTION F_CHK_USER_PASS(p_username VARCHAR, p_password VARCHAR) RETURNS VARCHAR LANGUAGE sql AS $$
    SELECT CASE WHEN EXISTS (SELECT 1 FROM MD_USER WHERE USER_ID = p_username AND USER_PASSWORD = p_password)
        THEN 'Y' ELSE 'N' END
$$;

-- One column a parameter of f_txndetail_insert_MobileApi, in the same order.
CREATE TABLE TXN_DETAIL (
    TXN_ID BIGSERIAL PRIMARY KEY,
    PLAZA_CODE BIGINT,
    LANE_NO BIGINT,
    SHIFT_CODE BIGINT,
    TARIFF_CODE BIGINT,
    VEH_CLASS_CODE BIGINT,
    SUBVEH_CLASS_CODE BIGINT,
    TXN_TYPE_CODE BIGINT,
    SUBTXN_CODE BIGINT,
    INCIDENT_ID BIGINT,
    TARIFF_AMT BIGINT,
    VEH_REG_NO VARCHAR(100),
    VEH_AVC_CLASS BIGINT,
    TRN_REMARK VARCHAR(100),
    EXEMPT_FARE BIGINT,
    TXN_STATUS BIGINT,
    B_CANCEL BIGINT,
    UID_EBY VARCHAR(100),
    UID_CBY VARCHAR(100),
    SUBTXN_STATUS BIGINT,
    UID_RESP VARCHAR(100),
    RECEIPT_NO VARCHAR(100),
    MD_SHIFT_CODE BIGINT,
    PAYMENT_CODE VARCHAR(100),
    HHT_TAG BIGINT,
    PENALTY BIGINT,
    PENALTY_ID BIGINT,
    TXN_TIMESTAMP VARCHAR(100),
    TAG_ID VARCHAR(100),
    TAG_VEHCLASS BIGINT,
    TAG_GS1_ID VARCHAR(100),
    VEH_SERIALNO VARCHAR(100),
    EPC_ID VARCHAR(100),
    PROJECT_CODE VARCHAR(100),
    CCH_ID VARCHAR(100),
    VENDOR_ID VARCHAR(100),
    CHECK_SUM VARCHAR(100),
    CCH_VEH_CLASS VARCHAR(100),
    FUTURE_USE VARCHAR(100),
    CCH_TXN_NO VARCHAR(100),
    TAG_SIGNATURE VARCHAR(100),
    USER_MEMORY VARCHAR(100),
    NUMBER_OF_AXLES VARCHAR(100),
    INTER_AXLE_DISTANCE VARCHAR(100),
    VEH_HEIGHT VARCHAR(100),
    DOUBLE_WHEEL VARCHAR(100),
    VEH_LENGTH VARCHAR(100),
    ISSUER_ID VARCHAR(100),
    PRICE_MODE VARCHAR(100),
    SOURCE BIGINT,
    DESTINATION BIGINT,
    CREATED_ON TIMESTAMP NOT NULL DEFAULT now()
);

CREATE FUNCTION f_txndetail_insert_MobileApi(
    p_plaza_code BIGINT,
    p_lane_no BIGINT,
    p_shift_code BIGINT,
    p_tariff_code BIGINT,
    p_veh_class_code BIGINT,
    p_subveh_class_code BIGINT,
    p_txn_type_code BIGINT,
    p_subtxn_code BIGINT,
    p_incident_id BIGINT,
    p_tariff_amt BIGINT,
    p_veh_reg_no VARCHAR,
    p_veh_avc_class BIGINT,
    p_trn_remark VARCHAR,
    p_exempt_fare BIGINT,
    p_txn_status BIGINT,
    p_b_cancel BIGINT,
    p_uid_eby VARCHAR,
    p_uid_cby VARCHAR,
    p_subtxn_status BIGINT,
    p_uid_resp VARCHAR,
    p_receipt_no VARCHAR,
    p_md_shift_code BIGINT,
    p_payment_code VARCHAR,
    p_hht_tag BIGINT,
    p_penalty BIGINT,
    p_penalty_id BIGINT,
    p_txn_timestamp VARCHAR,
    p_tag_id VARCHAR,
    p_tag_vehclass BIGINT,
    p_tag_gs1_id VARCHAR,
    p_veh_serialno VARCHAR,
    p_epc_id VARCHAR,
    p_project_code VARCHAR,
    p_cch_id VARCHAR,
    p_vendor_id VARCHAR,
    p_check_sum VARCHAR,
    p_cch_veh_class VARCHAR,
    p_future_use VARCHAR,
    p_cch_txn_no VARCHAR,
    p_tag_signature VARCHAR,
    p_user_memory VARCHAR,
    p_number_of_axles VARCHAR,
    p_inter_axle_distance VARCHAR,
    p_veh_height VARCHAR,
    p_double_wheel VARCHAR,
    p_veh_length VARCHAR,
    p_issuer_id VARCHAR,
    p_price_mode VARCHAR,
    p_source BIGINT,
    p_destination BIGINT
) RETURNS BIGINT LANGUAGE sql AS $$
    INSERT INTO TXN_DETAIL VALUES (DEFAULT,
        p_plaza_code, p_lane_no, p_shift_code, p_tariff_code, p_veh_class_code, p_subveh_class_code, p_txn_type_code, p_subtxn_code, p_incident_id, p_tariff_amt, p_veh_reg_no, p_veh_avc_class, p_trn_remark, p_exempt_fare, p_txn_status, p_b_cancel, p_uid_eby, p_uid_cby, p_subtxn_status, p_uid_resp, p_receipt_no, p_md_shift_code, p_payment_code, p_hht_tag, p_penalty, p_penalty_id, p_txn_timestamp, p_tag_id, p_tag_vehclass, p_tag_gs1_id, p_veh_serialno, p_epc_id, p_project_code, p_cch_id, p_vendor_id, p_check_sum, p_cch_veh_class, p_future_use, p_cch_txn_no, p_tag_signature, p_user_memory, p_number_of_axles, p_inter_axle_distance, p_veh_height, p_double_wheel, p_veh_length, p_issuer_id, p_price_mode, p_source, p_destination)
    RETURNING TXN_ID
$$;

CREATE TABLE SHIFT_DETAIL (
    SHIFT_DETAIL_ID SERIAL PRIMARY KEY,
    LANE_NO INTEGER NOT NULL,
    USER_ID VARCHAR(50) NOT NULL,
    CASH_SHIFT_CODE BIGINT NOT NULL,
    SHIFT_TXN_DATE TIMESTAMP NOT NULL,
    MD_SHIFT_CODE VARCHAR(10),
    START_TIME TIMESTAMP NOT NULL DEFAULT now(),
    END_TIME TIMESTAMP
);

-- case 1 opens a row for the user, lane and cash shift; case 2 closes the open one.
-- Returns how many rows it opened or closed.
CREATE FUNCTION F_SHIFT_DETAIL_MOBILE_APP(lanename INTEGER, log_in_user VARCHAR, case_no INTEGER,
    p_currentshift BIGINT, txn_date TIMESTAMP, mdshiftCode VARCHAR) RETURNS INTEGER LANGUAGE plpgsql AS $$
DECLARE
    n INTEGER := 0;
BEGIN
    IF case_no = 1 THEN
        INSERT INTO SHIFT_DETAIL (LANE_NO, USER_ID, CASH_SHIFT_CODE, SHIFT_TXN_DATE, MD_SHIFT_CODE)
            VALUES (lanename, log_in_user, p_currentshift, txn_date, mdshiftCode);
        GET DIAGNOSTICS n = ROW_COUNT;
    ELSIF case_no = 2 THEN
        UPDATE SHIFT_DETAIL SET END_TIME = now()
            WHERE LANE_NO = lanename AND USER_ID = log_in_user AND CASH_SHIFT_CODE = p_currentshift AND END_TIME IS NULL;
        GET DIAGNOSTICS n = ROW_COUNT;
    END IF;
    RETURN n;
END
$$;
